// Stand-in for Unity's UnityEngine.Debug: each call writes one line to the host's log (Console.Out).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("[Warning] ", message);
        public static void LogError(object message) => Write("[Error] ", message);

        public static void LogException(Exception exception)
        {
            // Like Unity's console: the exception with the frame that threw it.
            string frame = exception.StackTrace?.Split('\n')[0].Trim() ?? "";
            Write("[Exception] ", exception.GetType().Name + ": " + exception.Message + " " + frame);
        }

        private static void Write(string prefix, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine(prefix + text.Replace("\r", "").Replace('\n', ' '));
        }
    }
}
