// Stand-in for UnityEngine's Debug (engine not available): log lines to the console and Application.logMessageReceived; drawing does nothing.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>Logging and debug drawing.</summary>
    public static class Debug
    {
        private static readonly object s_Lock = new object();

        private static void Write(LogType type, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (s_Lock)
            {
                TextWriter w = Console.Out;
                w.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
                w.Flush();
            }
            try { Application.RaiseLog(text, stackTrace ?? "", type); }
            catch (Exception e) { Console.Error.WriteLine("Exception in a log handler: " + e); }
        }

        public static void Log(object message) { Write(LogType.Log, message, null); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
        public static void LogError(object message) { Write(LogType.Error, message, null); }

        public static void LogException(Exception exception)
        {
            if (exception == null) return;
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
        }

        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        /// <summary>
        /// Unity pauses the editor on this call, but this stub does nothing.
        /// </summary>
        public static void Break() { }
    }
}
