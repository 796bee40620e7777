// Stand-in for Unity's UnityEngine.Debug: logging through Debug.unityLogger (console and
// Application.logMessageReceived), assertions that log, and drawing calls that draw nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly Logger s_Logger = new Logger(new ConsoleLogHandler());

        public static ILogger unityLogger => s_Logger;

        [Obsolete("Debug.logger is obsolete. Please use Debug.unityLogger instead")]
        public static ILogger logger => s_Logger;

        /// <summary>
        /// Always true here, as in the Unity editor; a Unity player built without the Development
        /// Build option returns false.
        /// </summary>
        public static bool isDebugBuild => true;

        internal static void Reset()
        {
            s_Logger.logHandler = new ConsoleLogHandler();
            s_Logger.logEnabled = true;
            s_Logger.filterLogType = LogType.Log;
        }

        public static void Log(object message) => s_Logger.Log(LogType.Log, message);
        public static void Log(object message, Object context) => s_Logger.Log(LogType.Log, message, context);
        public static void LogFormat(string format, params object[] args) => s_Logger.LogFormat(LogType.Log, format, args);
        public static void LogFormat(Object context, string format, params object[] args) => s_Logger.LogFormat(LogType.Log, context, format, args);
        public static void LogWarning(object message) => s_Logger.Log(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => s_Logger.Log(LogType.Warning, message, context);
        public static void LogWarningFormat(string format, params object[] args) => s_Logger.LogFormat(LogType.Warning, format, args);
        public static void LogWarningFormat(Object context, string format, params object[] args) => s_Logger.LogFormat(LogType.Warning, context, format, args);
        public static void LogError(object message) => s_Logger.Log(LogType.Error, message);
        public static void LogError(object message, Object context) => s_Logger.Log(LogType.Error, message, context);
        public static void LogErrorFormat(string format, params object[] args) => s_Logger.LogFormat(LogType.Error, format, args);
        public static void LogErrorFormat(Object context, string format, params object[] args) => s_Logger.LogFormat(LogType.Error, context, format, args);
        public static void LogException(Exception exception) => s_Logger.LogException(exception, null);
        public static void LogException(Exception exception, Object context) => s_Logger.LogException(exception, context);
        public static void LogAssertion(object message) => s_Logger.Log(LogType.Assert, message);
        public static void LogAssertion(object message, Object context) => s_Logger.Log(LogType.Assert, message, context);

        /// <summary>
        /// No Conditional attribute here, so every call and its arguments run; Unity marks
        /// Debug.Assert Conditional("UNITY_ASSERTIONS"), which drops calls where that symbol is
        /// undefined.
        /// </summary>
        public static void Assert(bool condition)
        {
            if (!condition) s_Logger.Log(LogType.Assert, "Assertion failed");
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition) s_Logger.Log(LogType.Assert, message);
        }

        public static void Assert(bool condition, object message, Object context)
        {
            if (!condition) s_Logger.Log(LogType.Assert, message, context);
        }

        public static void AssertFormat(bool condition, string format, params object[] args)
        {
            if (!condition) s_Logger.LogFormat(LogType.Assert, format, args);
        }

        /// <summary>
        /// Empty body: Unity draws these lines in the editor's Scene view, though a built player
        /// shows nothing either.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }

        /// <summary>Pauses the editor; a player has none, so nothing happens.</summary>
        public static void Break() { }
    }
}
