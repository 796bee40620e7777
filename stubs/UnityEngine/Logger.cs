// Stand-in for Unity's logging interfaces and Logger (UnityEngine.ILogHandler, ILogger, Logger, LogType):
// a logger filters by type and hands messages to its handler; the default handler (Debug.unityLogger's)
// writes to the console and raises Application.logMessageReceived.
using System;
using System.Globalization;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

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
        void Log(LogType logType, string tag, object message);
        void Log(LogType logType, string tag, object message, Object context);
        void Log(object message);
        void Log(string tag, object message);
        void Log(string tag, object message, Object context);
        void LogWarning(string tag, object message);
        void LogWarning(string tag, object message, Object context);
        void LogError(string tag, object message);
        void LogError(string tag, object message, Object context);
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

        /// <summary>Exceptions always pass; other types up to the filter (Error, Assert, Warning, Log in that order).</summary>
        public bool IsLogTypeAllowed(LogType logType)
        {
            if (!logEnabled) return false;
            if (logType == LogType.Exception) return true;
            if (filterLogType == LogType.Exception) return false;
            return logType <= filterLogType;
        }

        internal static string Text(object message)
        {
            if (message == null) return "Null";
            if (message is IFormattable f) return f.ToString(null, CultureInfo.InvariantCulture);
            return message.ToString();
        }

        private void Write(LogType logType, Object context, string text)
        {
            if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, "{0}", text);
        }

        public void Log(LogType logType, object message) => Write(logType, null, Text(message));
        public void Log(LogType logType, object message, Object context) => Write(logType, context, Text(message));
        public void Log(LogType logType, string tag, object message) => Write(logType, null, tag + ": " + Text(message));
        public void Log(LogType logType, string tag, object message, Object context) => Write(logType, context, tag + ": " + Text(message));
        public void Log(object message) => Write(LogType.Log, null, Text(message));
        public void Log(string tag, object message) => Write(LogType.Log, null, tag + ": " + Text(message));
        public void Log(string tag, object message, Object context) => Write(LogType.Log, context, tag + ": " + Text(message));
        public void LogWarning(string tag, object message) => Write(LogType.Warning, null, tag + ": " + Text(message));
        public void LogWarning(string tag, object message, Object context) => Write(LogType.Warning, context, tag + ": " + Text(message));
        public void LogError(string tag, object message) => Write(LogType.Error, null, tag + ": " + Text(message));
        public void LogError(string tag, object message, Object context) => Write(LogType.Error, context, tag + ": " + Text(message));

        public void LogFormat(LogType logType, string format, params object[] args)
        {
            if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, format, args);
        }

        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, format, args);
        }

        public void LogException(Exception exception)
        {
            if (logEnabled) logHandler.LogException(exception, null);
        }

        public void LogException(Exception exception, Object context)
        {
            if (logEnabled) logHandler.LogException(exception, context);
        }
    }

    /// <summary>The default handler: console output plus Application.logMessageReceived.</summary>
    internal sealed class ConsoleLogHandler : ILogHandler
    {
        private static readonly object s_Lock = new object();

        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            // With no arguments the format string is passed through unparsed, so stray or
            // unmatched braces print as written; Unity's handler formats every call, and there
            // such input throws FormatException.
            string message = args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
            // Log and Warning messages get an empty stack string here, so logMessageReceived sees
            // "" for them; Unity with its default stack trace settings also supplies a trace for
            // these types.
            string stack = logType == LogType.Log || logType == LogType.Warning ? "" : Environment.StackTrace;
            Emit(logType, message, stack);
        }

        public void LogException(Exception exception, Object context)
        {
            if (exception == null) return;
            Emit(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        private static void Emit(LogType logType, string message, string stack)
        {
            lock (s_Lock)
            {
                string prefix = logType == LogType.Log ? "" : "[" + logType + "] ";
                Console.Out.WriteLine(prefix + message);
                if (logType == LogType.Exception && stack.Length > 0) Console.Out.WriteLine(stack);
            }
            Application.RaiseLogMessage(message, stack, logType);
        }
    }
}
