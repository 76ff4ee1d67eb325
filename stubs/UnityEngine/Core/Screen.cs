// Stand-in for UnityEngine.Screen, Display, Resolution, FullScreenMode, ScreenOrientation, SystemInfo (Unity engine): a fixed 1920x1080 display.
using System;

namespace UnityEngine
{
    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static float dpi => 96f;
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static Rect safeArea => new Rect(0f, 0f, width, height);
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static Resolution[] resolutions => new[] { new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = Math.Max(1, width); Screen.height = Math.Max(1, height); fullScreen = fullscreen;
        }
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            SetResolution(width, height, fullscreenMode != FullScreenMode.Windowed); fullScreenMode = fullscreenMode;
        }
        internal static void Reset() { width = 1920; height = 1080; fullScreen = true; }
    }

    public class Display
    {
        public static Display main { get; } = new Display();
        public int systemWidth => 1920;
        public int systemHeight => 1080;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => "00000000000000000000000000000000";
        public static string deviceModel => "PC";
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static string processorType => "CPU";
        public static int systemMemorySize => 8192;
        public static string graphicsDeviceName => "Null Device";
    }
}
