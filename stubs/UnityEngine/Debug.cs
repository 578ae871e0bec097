// Stand-in for the Unity engine's Debug: log lines to the console (errors to stderr).
using System;

namespace UnityEngine
{
    public static class Debug
    {

        static void Write(string kind, object message, bool error)
        {
            if (!Engine.logToConsole) return;
            string line = kind + (message == null ? "Null" : message.ToString());
            if (error) Console.Error.WriteLine(line); else Console.WriteLine(line);
        }
        public static void Log(object message) { Write("", message, false); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Write("Warning: ", message, false); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Write("Error: ", message, true); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { Write("Exception: ", exception, true); }
        /// <summary>
        /// Unity's Debug.Break pauses the editor; this stub does nothing.
        /// </summary>
        public static void Break() { }
    }
}
