// Stand-in for Unity's UnityEngine.Screen, Resolution and Cursor: display and cursor settings as plain
// data (a 1920x1080 display); setters are read back.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        private static readonly Resolution s_Display = new Resolution { width = 1920, height = 1080, refreshRate = 60 };

        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; set; }
        public static Resolution currentResolution { get; private set; }
        public static Resolution[] resolutions => new[] { new Resolution { width = 1280, height = 720, refreshRate = 60 }, s_Display };
        /// <summary>
        /// The DPI is always 96 here. Unity reports the device's actual DPI, or 0 when it cannot be
        /// determined.
        /// </summary>
        public static float dpi => 96f;

        static Screen() { Reset(); }

        internal static void Reset()
        {
            width = s_Display.width;
            height = s_Display.height;
            fullScreen = true;
            currentResolution = s_Display;
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The new size can be read back at once here. Unity applies a resolution switch only
            // when the current frame finishes.
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
            // currentResolution follows the requested size even when windowed. In windowed mode
            // Unity reports the desktop's resolution instead.
            currentResolution = new Resolution { width = width, height = height, refreshRate = s_Display.refreshRate };
        }
    }

    public enum CursorLockMode
    {
        None = 0,
        Locked = 1,
        Confined = 2
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }

        internal static void Reset()
        {
            visible = true;
            lockState = CursorLockMode.None;
        }
    }
}
