// Stand-in for the Unity engine's Debug (UnityEngine): log messages go to the console and to
// Application.logMessageReceived.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Unity's isDebugBuild can only be read (it is true in the Editor and in development
        /// builds); here it can be set and starts false.
        /// </summary>
        public static bool isDebugBuild { get; set; }

        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// The context object is ignored here; in Unity it links the console entry to that object.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }

        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }

        public static void LogException(Exception exception)
        {
            string text = exception.GetType().Name + ": " + exception.Message;
            Console.WriteLine("[Exception] " + text + Environment.NewLine + exception.StackTrace);
            Application.RaiseLogMessage(text, exception.StackTrace ?? string.Empty, LogType.Exception);
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            switch (type)
            {
                case LogType.Warning:
                    Console.WriteLine("[Warning] " + text);
                    break;
                case LogType.Error:
                    Console.WriteLine("[Error] " + text);
                    break;
                default:
                    Console.WriteLine(text);
                    break;
            }
            if (Application.HasLogListeners)
            {
                // Skips Write and the public Log* method that called it.
                Application.RaiseLogMessage(text, new StackTrace(2, false).ToString(), type);
            }
        }
    }
}
