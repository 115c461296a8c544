// Stand-in for UnityEngine.Application: a Linux player (not the editor) whose folders sit under one data folder,
// with Unity 5's level loading (no scene files: the level name is recorded and OnLevelWasLoaded sent), Quit and OpenURL.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17,
    }

    public static class Application
    {
        /// <summary>The environment variable naming the folder that holds dataPath, persistentDataPath and the rest.</summary>
        public const string DataFolderSetting = "PLAYER_DATA";

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback h = logMessageReceived;
            if (h != null) h(condition, stackTrace, type);
        }

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        [Obsolete] public static bool isWebPlayer { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        /// <summary>
        /// Settable here with a fixed default; in Unity it is read-only and comes from the
        /// project's player settings.
        /// </summary>
        public static string productName { get; set; } = "Program";
        /// <summary>
        /// Always "1.0" here; Unity returns the version set in the player settings.
        /// </summary>
        public static string version { get { return "1.0"; } }

        static string Folder(string sub)
        {
            string root = Environment.GetEnvironmentVariable(DataFolderSetting);
            if (string.IsNullOrEmpty(root)) root = Path.Combine(Directory.GetCurrentDirectory(), "PlayerData");
            string path = Path.GetFullPath(Path.Combine(root, sub));
            Directory.CreateDirectory(path);
            return path.Replace('\\', '/');
        }

        public static string dataPath { get { return Folder("Data"); } }
        public static string streamingAssetsPath { get { return Folder("Data/StreamingAssets"); } }
        public static string persistentDataPath { get { return Folder("Persistent"); } }
        public static string temporaryCachePath { get { return Folder("Cache"); } }

        // ---- URLs and the web page ----

        /// <summary>Every URL the code asked the system to open, in order (nothing is opened here).</summary>
        public static readonly List<string> openedURLs = new List<string>();

        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
            Debug.Log("OpenURL: " + url);
        }

        /// <summary>
        /// Both only log; Unity passes these calls to the page that hosts a web player build, and
        /// this stub never reports being one.
        /// </summary>
        [Obsolete] public static void ExternalEval(string script) { Debug.Log("ExternalEval: " + script); }
        [Obsolete] public static void ExternalCall(string functionName, params object[] args) { Debug.Log("ExternalCall: " + functionName); }

        // ---- levels ----

        static readonly List<string> levels = new List<string>();
        static readonly List<KeyValuePair<AsyncOperation, Action>> loads = new List<KeyValuePair<AsyncOperation, Action>>();

        /// <summary>The host's part of a level load: it builds the level's objects (there are no scene files); the flag
        /// tells a level loaded additively from one loaded by itself.</summary>
        public static Action<string, bool> buildLevel;

        [Obsolete] public static string loadedLevelName { get; private set; } = "";
        [Obsolete] public static int loadedLevel { get; private set; }

        static int IndexOf(string name)
        {
            int i = levels.IndexOf(name);
            if (i < 0) { levels.Add(name); i = levels.Count - 1; }
            return i;
        }

        static AsyncOperation Queue(string name, bool additive)
        {
            var op = new AsyncOperation();
            loads.Add(new KeyValuePair<AsyncOperation, Action>(op, () =>
            {
                int index = IndexOf(name);
                Debug.Log((additive ? "Level loaded additively: " : "Level loaded: ") + name);
                if (!additive)
                {
                    Engine.UnloadScene();
                    loadedLevelName = name;
                    loadedLevel = index;
                    Time.LevelLoaded();
                }
                if (buildLevel != null) buildLevel(name, additive);
                Engine.SendToAll("OnLevelWasLoaded", index, true);
            }));
            return op;
        }

        [Obsolete] public static void LoadLevel(string name) { Queue(name, false); }
        /// <summary>
        /// An index that was never seen by name becomes a level named by its digits, so 3 gives
        /// "3"; Unity looks the index up in the build settings' scene list.
        /// </summary>
        [Obsolete] public static void LoadLevel(int index) { Queue(levels.Count > index ? levels[index] : index.ToString(), false); }
        [Obsolete] public static void LoadLevelAdditive(string name) { Queue(name, true); }
        [Obsolete] public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Queue(name, true); }
        /// <summary>
        /// Always true here; Unity answers false for a level that is not in the build settings.
        /// </summary>
        [Obsolete] public static bool CanStreamedLevelBeLoaded(string name) { return true; }
        [Obsolete] public static bool CanStreamedLevelBeLoaded(int index) { return true; }
        [Obsolete] public static float GetStreamProgressForLevel(string name) { return 1f; }
        [Obsolete] public static float GetStreamProgressForLevel(int index) { return 1f; }

        /// <summary>Level loads complete at the end of the frame that asked for them.</summary>
        internal static void EndOfFrame()
        {
            var due = loads.ToArray();
            loads.Clear();
            foreach (var pair in due)
            {
                pair.Value();
                pair.Key.isDone = true;
            }
        }

        // ---- quitting ----

        static bool quitCancelled, quitting;

        public static void Quit()
        {
            if (quitting) return;
            quitting = true;
            quitCancelled = false;
            Engine.SendToAll("OnApplicationQuit", null, false);
            quitting = false;
            if (quitCancelled)
            {
                Debug.Log("Application.Quit was cancelled");
                return;
            }
            Debug.Log("Application.Quit");
            Engine.quitRequested = true;
        }

        [Obsolete] public static void CancelQuit() { quitCancelled = true; }

        internal static void Reset()
        {
            loads.Clear();
            levels.Clear();
            openedURLs.Clear();
            loadedLevelName = "";
            loadedLevel = 0;
            logMessageReceived = null;
            buildLevel = null;
        }
    }
}
