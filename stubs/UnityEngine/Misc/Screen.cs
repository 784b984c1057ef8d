// Stand-in for Unity's UnityEngine.Screen and Resolution: a 1080x1920 portrait phone screen at 420 dpi.
// SetResolution changes width/height (the rendering size); currentResolution stays the display's.
using System;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        public const int DisplayWidth = 1080;
        public const int DisplayHeight = 1920;

        private static int renderWidth = DisplayWidth;
        private static int renderHeight = DisplayHeight;

        public static int width { get { return renderWidth; } }
        public static int height { get { return renderHeight; } }

        public static float dpi { get { return 420f; } }

        public static bool fullScreen = true;

        public static int sleepTimeout = -2;

        public static Resolution currentResolution
        {
            get
            {
                Resolution r = new Resolution();
                r.width = DisplayWidth;
                r.height = DisplayHeight;
                r.refreshRate = 60;
                return r;
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            if (width <= 0 || height <= 0)
            {
                return;
            }
            // Unity applies a resolution switch only once the current frame ends; this stub
            // changes width and height at once.
            renderWidth = width;
            renderHeight = height;
            fullScreen = fullscreen;
        }
    }
}
