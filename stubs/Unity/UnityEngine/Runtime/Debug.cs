// Stand-in for Unity (UnityEngine): Debug, writing to standard error. Not the real engine.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        static readonly object s_Lock = new object();

        internal static void Write(LogType type, string text)
        {
            string prefix = type switch { LogType.Warning => "[Warning] ", LogType.Error => "[Error] ", LogType.Exception => "[Exception] ", _ => "" };
            lock (s_Lock) Console.Error.WriteLine(prefix + text);
        }
        static string S(object m) => m == null ? "Null" : m.ToString();
        public static void Log(object message) => Write(LogType.Log, S(message));
        public static void LogWarning(object message) => Write(LogType.Warning, S(message));
        public static void LogError(object message) => Write(LogType.Error, S(message));
        public static void LogException(Exception e) => Write(LogType.Exception, e == null ? "Null" : e.ToString());
        /// <summary>
        /// Empty body, unlike Unity, which draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
    }
}
