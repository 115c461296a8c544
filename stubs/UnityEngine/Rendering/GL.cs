// Stand-in for UnityEngine.GL: low-level graphics calls; there is no graphics device or native plugin here.
namespace UnityEngine
{
    public static class GL
    {
        /// <summary>Sends an event to a native rendering plugin; no plugin is loaded here.</summary>
        public static void IssuePluginEvent(int eventID) { }

        /// <summary>Forgets cached render state after a plugin drew; there is none to forget.</summary>
        public static void InvalidateState() { }
    }
}
