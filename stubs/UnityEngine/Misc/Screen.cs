// Stand-in for UnityEngine's Screen and Resolution (engine not available): plain state, no window.
using System;

namespace UnityEngine
{
    /// <summary>A display mode.</summary>
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    /// <summary>Screen size and mode as plain state (starts at 1920x1080, full screen).</summary>
    public static class Screen
    {
        private static Resolution s_Current = new Resolution { width = 1920, height = 1080, refreshRate = 60 };

        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        /// <summary>The desktop's display mode.</summary>
        public static Resolution currentResolution
        {
            get { return s_Current; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            SetResolution(width, height, fullscreen, 0);
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            if (width <= 0 || height <= 0)
            {
                return;
            }
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }
}
