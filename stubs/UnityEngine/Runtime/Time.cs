// Stand-in for UnityEngine.Time: a fixed 1/60 s frame clock that the engine loop advances.
namespace UnityEngine
{
    public static class Time
    {
        public const float frameLength = 1f / 60f;

        public static float deltaTime { get { return frameLength * timeScale; } }
        public static float unscaledDeltaTime { get { return frameLength; } }
        public static float timeScale { get; set; } = 1f;
        public static float time { get; private set; }
        /// <summary>
        /// Frame count times 1/60 s, so it stands still within a frame; Unity's is real elapsed
        /// time.
        /// </summary>
        public static float realtimeSinceStartup { get { return frameCount * frameLength; } }
        public static int frameCount { get; private set; }

        static float levelLoadTime;

        internal static void Advance()
        {
            frameCount++;
            time += deltaTime;
        }

        internal static void LevelLoaded() { levelLoadTime = time; }

        internal static void Reset()
        {
            frameCount = 0;
            time = 0f;
            timeScale = 1f;
            levelLoadTime = 0f;
        }
    }
}
