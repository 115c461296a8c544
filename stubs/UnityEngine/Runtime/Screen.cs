// Stand-in for UnityEngine.Screen and Cursor: a 1920x1080 window unless the code or the host sets another size.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; }

        public static Resolution[] resolutions
        {
            get
            {
                // The same three modes whatever the display; Unity lists the monitor's supported
                // resolutions.
                return new[]
                {
                    new Resolution { width = 1280, height = 720, refreshRate = 60 },
                    new Resolution { width = 1600, height = 900, refreshRate = 60 },
                    new Resolution { width = 1920, height = 1080, refreshRate = 60 },
                };
            }
        }

        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }

        public static void SetResolution(int w, int h, bool full, int preferredRefreshRate) { SetResolution(w, h, full); }

        internal static void Reset() { SetResolution(1920, 1080, false); }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

}
