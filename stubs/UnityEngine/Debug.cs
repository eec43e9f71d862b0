// Stand-in for UnityEngine.Debug (Unity engine): writes to the console's error stream and keeps every message for the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary> Host-facing: every message so far, prefixed with its kind ("Log: ", "Warning: ", "Error: ", "Exception: "). </summary>
        public static readonly List<string> Logged = new List<string>();

        static void Write(string kind, object message)
        {
            string line = kind + ": " + message;
            Logged.Add(line);
            Console.Error.WriteLine(line);
        }

        public static void Log(object message) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogWarning(object message, Object context) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogException(Exception exception) { Write("Exception", exception); }

        internal static void ResetHost() { Logged.Clear(); }
    }
}
