// Stand-in for UnityEngine (not Unity's code): Debug logging (printed only when Debug.echo is set).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool echo;   // not Unity API: the host turns console output on

        static void Write(string kind, object message) { if (echo) Console.WriteLine(kind + (message == null ? "Null" : message.ToString())); }
        public static void Log(object message) { Write("", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
    }
}
