// Stand-in for UnityEngine.Debug and ILogger bits (Unity engine): logs to Console.Out.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        public static bool isDebugBuild => false;
        static void Write(LogType type, object message, Object context)
        {
            string s = message is null ? "Null" : message.ToString();
            Console.Out.WriteLine(type == LogType.Log ? s : type + ": " + s);
            Application.RaiseLog(s, type == LogType.Exception && message is Exception e ? e.StackTrace ?? "" : "", type);
        }
        public static void Log(object message) => Write(LogType.Log, message, null);
        public static void LogWarning(object message) => Write(LogType.Warning, message, null);
        public static void LogError(object message) => Write(LogType.Error, message, null);
        public static void LogError(object message, Object context) => Write(LogType.Error, message, context);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args), null);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args), null);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception, null);
        /// <summary>
        /// Draws nothing in this stub; Unity shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }
}
