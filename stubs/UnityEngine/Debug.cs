// Stand-in for UnityEngine (Unity is not rebuilt): Debug, writing "[Log] msg" / "[Warning] msg" / "[Error] msg" /
// "[Exception] ..." / "[Assert] ..." lines to Console.Out and raising Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    public static class Debug
    {
        /// <summary>
        /// This is always true here, whereas in Unity it is false in non-development player builds.
        /// </summary>
        public static bool isDebugBuild => true;

        public static void Log(object message) => Write(LogType.Log, message);
        /// <summary>
        /// The context argument is ignored here, while Unity uses it to point the editor at that
        /// object when the message is selected.
        /// </summary>
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));

        public static void LogException(Exception exception) => LogException(exception, null);

        public static void LogException(Exception exception, Object context)
        {
            if (exception == null) { Write(LogType.Exception, "NullReferenceException: exception is null"); return; }
            string condition = exception.GetType().Name + ": " + exception.Message;
            Emit(LogType.Exception, "[Exception] " + WithoutStandInFrames(exception.ToString()), condition, exception.StackTrace ?? "");
        }

        public static void Assert(bool condition)
        {
            if (!condition) Write(LogType.Assert, "Assertion failed");
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition) Write(LogType.Assert, message);
        }

        // The reflection call of a message adds frames below the script's own; Unity's log shows the script's frames only.
        private static string WithoutStandInFrames(string text)
        {
            var lines = text.Split('\n');
            var kept = new System.Text.StringBuilder();
            foreach (string line in lines)
            {
                string l = line.TrimStart();
                if (l.StartsWith("at System.Reflection.", StringComparison.Ordinal)
                    || l.StartsWith("at UnityEngine.UnityRuntime.", StringComparison.Ordinal)) continue;
                if (kept.Length > 0) kept.Append('\n');
                kept.Append(line.TrimEnd('\r'));
            }
            return kept.ToString();
        }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            string prefix = type switch
            {
                LogType.Log => "[Log] ",
                LogType.Warning => "[Warning] ",
                LogType.Assert => "[Assert] ",
                LogType.Exception => "[Exception] ",
                _ => "[Error] ",
            };
            string stack = type == LogType.Log || type == LogType.Warning ? "" : Environment.StackTrace;
            Emit(type, prefix + text, text, stack);
        }

        private static void Emit(LogType type, string line, string condition, string stackTrace)
        {
            Console.Out.WriteLine(line);
            Application.RaiseLog(condition, stackTrace, type);
        }
    }
}
