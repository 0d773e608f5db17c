// Stand-in for Unity's Debug: every log line goes to standard output as it happens.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static void Write(string prefix, object message)
        {
            // Unlike Unity, no stack trace or context object goes with a line.
            Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
            Console.Out.Flush();
        }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
    }
}
