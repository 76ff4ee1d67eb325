// Stand-in for UnityEngine.Application (Unity engine): dataPath is set by the player; Quit ends the loop after the frame.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20,
        PS4 = 25, XboxOne = 27, tvOS = 31, Switch = 32, Stadia = 34, GameCoreXboxSeries = 36, GameCoreXboxOne = 37, PS5 = 38
    }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8,
        Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17,
        Hugarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25,
        Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33,
        Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40,
        ChineseTraditional = 41, Unknown = 42, Hungarian = 18
    }

    public static class Application
    {
        static string data_path;
        internal static bool quit;
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string c, string s, LogType t) => logMessageReceived?.Invoke(c, s, t);

        public static string dataPath
        {
            get => data_path ??= Path.Combine(AppContext.BaseDirectory, "Data");
            set => data_path = value;
        }
        /// <summary>
        /// This is the same folder as dataPath, where Unity gives a separate per-user writable
        /// folder.
        /// </summary>
        public static string persistentDataPath => dataPath;
        /// <summary>
        /// This is a fixed answer on any machine, as are version, systemLanguage and
        /// internetReachability below; Unity reports the actual platform, build version, OS
        /// language and network state.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static string version => "1.0";
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static NetworkReachability internetReachability => NetworkReachability.NotReachable;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static void Quit() { quit = true; Console.Out.WriteLine("Application.Quit"); }
        /// <summary>
        /// exitCode is dropped; Unity uses it as the process exit code where the platform allows.
        /// </summary>
        public static void Quit(int exitCode) => Quit();
        public static void OpenURL(string url) => Console.Out.WriteLine("Application.OpenURL " + url);
    }
}
