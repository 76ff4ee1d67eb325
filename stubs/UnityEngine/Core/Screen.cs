// Stand-in for UnityEngine.Screen, Display, Resolution, FullScreenMode, ScreenOrientation, SystemInfo (Unity engine): a fixed 1920x1080 display;
// the device id is this install's: made once and kept in <dataPath>/DeviceId.txt.
using System;
using System.IO;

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
        public static bool fullScreen { get; set; } = true;
        public static Rect safeArea => new Rect(0f, 0f, width, height);
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = Math.Max(1, width); Screen.height = Math.Max(1, height); fullScreen = fullscreen;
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
        static string device_id, read_from;
        internal static void Reset() { device_id = read_from = null; }

        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = Path.Combine(Application.dataPath, "DeviceId.txt");
                // The id is kept per Application.dataPath, so changing that path reads or makes
                // another file and gives another id. Unity's id belongs to the device, not to a
                // folder.
                if (device_id != null && read_from == path) return device_id;
                read_from = path;
                device_id = File.Exists(path) ? File.ReadAllText(path).Trim() : "";
                if (device_id.Length == 0)
                {
                    device_id = Guid.NewGuid().ToString("N");
                    Directory.CreateDirectory(Application.dataPath);
                    File.WriteAllText(path, device_id);
                }
                return device_id;
            }
        }
    }
}
