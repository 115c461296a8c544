// Stand-in for UnityEngine.SystemInfo and QualitySettings: this machine's name, a stable device id, and a quality level.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceName { get { return Environment.MachineName; } }

        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }

        /// <summary>
        /// Fixed text; Unity reports the graphics API and driver version in use.
        /// </summary>
        public static string graphicsDeviceVersion { get { return "Stand-in (no renderer)"; } }
    }

    public static class QualitySettings
    {
        static int level = 3;

        public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, names.Length - 1); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { SetQualityLevel(index); }
    }
}
