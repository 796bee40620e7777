// Stand-in for Unity's UnityEngine.Application: paths, player flags, Quit and the log events.
// Stand-in member: dataPath has a setter (the start points it at the data folder); persistentDataPath
// and streamingAssetsPath follow it unless persistentDataPath is set too.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static string s_DataPath = Path.Combine(Directory.GetCurrentDirectory(), "data").Replace('\\', '/');
        private static string s_PersistentDataPath;
        internal static bool s_QuitRequested;

        /// <summary>Folder of the program's data. Stand-in: settable by the start.</summary>
        public static string dataPath
        {
            get => s_DataPath;
            set => s_DataPath = Path.GetFullPath(value).Replace('\\', '/').TrimEnd('/');
        }

        /// <summary>Writable folder; by default "persistent" beside dataPath. Stand-in: settable.</summary>
        public static string persistentDataPath
        {
            get => s_PersistentDataPath ?? Path.GetFullPath(Path.Combine(s_DataPath, "..", "persistent")).Replace('\\', '/');
            set => s_PersistentDataPath = value == null ? null : Path.GetFullPath(value).Replace('\\', '/').TrimEnd('/');
        }

        public static string streamingAssetsPath => s_DataPath + "/StreamingAssets";

        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static string productName => "Simulator";

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;

        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }

        /// <summary>Ends the player loop after the current frame (OnApplicationQuit, then quitting).</summary>
        public static void Quit() => s_QuitRequested = true;
        public static void Quit(int exitCode) => s_QuitRequested = true;

        internal static void RaiseQuitting() => quitting?.Invoke();

        /// <summary>No browser here: the request is only logged.</summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

        internal static void Reset()
        {
            s_QuitRequested = false;
            logMessageReceived = null;
            logMessageReceivedThreaded = null;
            quitting = null;
        }
    }
}
