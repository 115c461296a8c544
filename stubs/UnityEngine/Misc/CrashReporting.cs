// Stand-in for UnityEngine.CrashLog.CrashReporting (Unity 5 Performance Reporting): Init records the app id; nothing is reported.
namespace UnityEngine.CrashLog
{
    public static class CrashReporting
    {
        public static string appId { get; private set; }

        public static void Init(string cloudProjectId, string appVersion, string appName) { appId = cloudProjectId; }
    }
}
