// Stand-in for UnityEngine.Debug / LogType (Unity engine): one line per message on standard output, also sent to Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception,
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log, "");

        public static void LogWarning(object message) => Write(message, LogType.Warning, "Warning: ");

        public static void LogError(object message) => Write(message, LogType.Error, "Error: ");

        private static void Write(object message, LogType type, string prefix)
        {
            string text = message?.ToString() ?? "Null";
            Console.Out.WriteLine(prefix + text);
            // Listeners get an empty stack trace, unlike Unity.
            Application.RaiseLogMessage(text, type);
        }
    }
}
