// Stand-in for Unity's UnityEngine.Debug, ILogger, ILogHandler, Logger and LogType (engine stand-in; see README).
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }

    public interface ILogger : ILogHandler
    {
        ILogHandler logHandler { get; set; }
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        bool IsLogTypeAllowed(LogType logType);
        void Log(LogType logType, object message);
        void Log(LogType logType, object message, Object context);
        void LogFormat(LogType logType, string format, params object[] args);
        void LogException(Exception exception);
    }

    public class Logger : ILogger
    {
        public Logger(ILogHandler logHandler)
        {
            this.logHandler = logHandler;
            logEnabled = true;
            filterLogType = LogType.Log;
        }

        public ILogHandler logHandler { get; set; }
        public bool logEnabled { get; set; }
        public LogType filterLogType { get; set; }

        public bool IsLogTypeAllowed(LogType logType) =>
            logEnabled && (logType == LogType.Exception || filterLogType == LogType.Exception || logType <= filterLogType);

        static string Text(object message) => message == null ? "Null" : message.ToString();

        public void Log(LogType logType, object message) => Log(logType, message, null);

        public void Log(LogType logType, object message, Object context)
        {
            if (IsLogTypeAllowed(logType)) logHandler?.LogFormat(logType, context, "{0}", Text(message));
        }

        public void LogFormat(LogType logType, string format, params object[] args) => LogFormat(logType, null, format, args);

        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            if (IsLogTypeAllowed(logType)) logHandler?.LogFormat(logType, context, format, args);
        }

        public void LogException(Exception exception) => LogException(exception, null);

        public void LogException(Exception exception, Object context)
        {
            if (logEnabled) logHandler?.LogException(exception, context);
        }
    }

    internal sealed class ConsoleLogHandler : ILogHandler
    {
        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            string text = args == null || args.Length == 0 ? format : string.Format(format, args);
            Console.Out.WriteLine(Prefix(logType) + text);
        }

        /// <summary>
        /// The exception goes to the console as one line: its text lines are joined by " | ", and
        /// lines containing System.Reflection. or InvokeStub_ are dropped. The context is ignored
        /// here, while Unity's handler logs the full message and stack trace and, in the Editor,
        /// links the entry to the context object.
        /// </summary>
        public void LogException(Exception exception, Object context) =>
            Console.Out.WriteLine("[Exception] " + string.Join(" | ", Array.FindAll(exception.ToString().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries),
                line => !line.Contains("System.Reflection.") && !line.Contains("InvokeStub_"))));

        static string Prefix(LogType type)
        {
            switch (type)
            {
                case LogType.Warning: return "[Warning] ";
                case LogType.Error: return "[Error] ";
                case LogType.Assert: return "[Assert] ";
                case LogType.Exception: return "[Exception] ";
                default: return "";
            }
        }
    }

    public static class Debug
    {
        public static ILogger unityLogger { get; } = new Logger(new ConsoleLogHandler());
        /// <summary>
        /// Always true here, whereas Unity's Debug.isDebugBuild is true only in the Editor or in a
        /// Development Build and false in a release player.
        /// </summary>
        public static bool isDebugBuild => true;

        public static void Log(object message) => unityLogger.Log(LogType.Log, message);
        public static void Log(object message, Object context) => unityLogger.Log(LogType.Log, message, context);
        public static void LogFormat(string format, params object[] args) => unityLogger.LogFormat(LogType.Log, format, args);
        public static void LogFormat(Object context, string format, params object[] args) => unityLogger.LogFormat(LogType.Log, context, format, args);
        public static void LogWarning(object message) => unityLogger.Log(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => unityLogger.Log(LogType.Warning, message, context);
        public static void LogWarningFormat(string format, params object[] args) => unityLogger.LogFormat(LogType.Warning, format, args);
        public static void LogWarningFormat(Object context, string format, params object[] args) => unityLogger.LogFormat(LogType.Warning, context, format, args);
        public static void LogError(object message) => unityLogger.Log(LogType.Error, message);
        public static void LogError(object message, Object context) => unityLogger.Log(LogType.Error, message, context);
        public static void LogErrorFormat(string format, params object[] args) => unityLogger.LogFormat(LogType.Error, format, args);
        public static void LogErrorFormat(Object context, string format, params object[] args) => unityLogger.LogFormat(LogType.Error, context, format, args);
        public static void LogException(Exception exception) => unityLogger.LogException(exception, null);
        public static void LogException(Exception exception, Object context) => unityLogger.LogException(exception, context);
    }
}
