using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace TellaDor.Log
{
    /// <summary>
    /// Writes each entry as a tagged line "[time] [LEVEL] [tag] message" to the log file and hands
    /// the same entry once to the console through Unity's log handler. The file is opened on the
    /// first line written, so a path that follows Application.dataPath is read only then.
    /// </summary>
    public class SMKLogger : IExtendedLogger
    {
        private const string LOG_TAG = "SMKLogger";
        private const string LOG_FOLDER = "/../Logs/";

        private readonly object fileLock = new object();
        private string filePath;
        private StreamWriter writer;
        private ILogHandler handler;
        private string hwid;

        #region Constructor

        /// <summary>
        /// Logs to "&lt;dataPath&gt;/../Logs/Simulator_&lt;start time&gt;.log".
        /// </summary>
        public SMKLogger() : this(null)
        {
        }

        public SMKLogger(string filePath)
        {
            this.filePath = filePath;
            logEnabled = true;
            filterLogType = LogType.Log;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Full path of the log file.
        /// </summary>
        public string FilePath
        {
            get
            {
                if (filePath == null)
                {
                    string name = "Simulator_" + DateTime.Now.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture) + ".log";
                    filePath = Path.GetFullPath(Application.dataPath + LOG_FOLDER + name);
                }
                return filePath;
            }
        }

        /// <summary>
        /// Made from this machine's name and network addresses until a caller sets the id the
        /// licence server knows; written on the lines that open and close the file.
        /// </summary>
        public string HWID
        {
            get
            {
                if (hwid == null)
                {
                    hwid = MachineHWID();
                }
                return hwid;
            }
            set { hwid = value; }
        }

        /// <summary>
        /// Where the console copy of each entry goes; Unity's own handler unless set.
        /// </summary>
        public ILogHandler logHandler
        {
            get { return handler ?? Debug.unityLogger.logHandler; }
            set { handler = value; }
        }

        public bool logEnabled { get; set; }

        public LogType filterLogType { get; set; }

        #endregion

        #region ILogger

        /// <summary>
        /// As Unity's filter: exceptions always pass, other types up to filterLogType (Error, Assert,
        /// Warning, Log in that order).
        /// </summary>
        public bool IsLogTypeAllowed(LogType logType)
        {
            if (!logEnabled)
                return false;
            if (logType == LogType.Exception)
                return true;
            if (filterLogType == LogType.Exception)
                return false;
            return logType <= filterLogType;
        }

        public void Log(LogType logType, object message)
        {
            Write(logType, null, message, null);
        }

        public void Log(LogType logType, object message, UnityEngine.Object context)
        {
            Write(logType, null, message, context);
        }

        public void Log(LogType logType, string tag, object message)
        {
            Write(logType, tag, message, null);
        }

        public void Log(LogType logType, string tag, object message, UnityEngine.Object context)
        {
            Write(logType, tag, message, context);
        }

        public void Log(object message)
        {
            Write(LogType.Log, null, message, null);
        }

        public void Log(string tag, object message)
        {
            Write(LogType.Log, tag, message, null);
        }

        public void Log(string tag, object message, UnityEngine.Object context)
        {
            Write(LogType.Log, tag, message, context);
        }

        public void LogWarning(string tag, object message)
        {
            Write(LogType.Warning, tag, message, null);
        }

        public void LogWarning(string tag, object message, UnityEngine.Object context)
        {
            Write(LogType.Warning, tag, message, context);
        }

        public void LogError(string tag, object message)
        {
            Write(LogType.Error, tag, message, null);
        }

        public void LogError(string tag, object message, UnityEngine.Object context)
        {
            Write(LogType.Error, tag, message, context);
        }

        public void LogFormat(LogType logType, string format, params object[] args)
        {
            LogFormat(logType, null, format, args);
        }

        public void LogException(Exception exception)
        {
            LogException(exception, null);
        }

        #endregion

        #region ILogHandler

        public void LogFormat(LogType logType, UnityEngine.Object context, string format, params object[] args)
        {
            string message = (args == null || args.Length == 0) ? format : string.Format(CultureInfo.InvariantCulture, format, args);
            Write(logType, null, message, context);
        }

        /// <summary>
        /// The line is tagged with the exception's type and followed by its stack trace, if any.
        /// </summary>
        public void LogException(Exception exception, UnityEngine.Object context)
        {
            if (!logEnabled || exception == null)
                return;

            string text = exception.Message;
            if (!string.IsNullOrEmpty(exception.StackTrace))
            {
                text += Environment.NewLine + exception.StackTrace;
            }
            WriteLine(LogType.Exception, exception.GetType().Name, text);
            logHandler.LogException(exception, context);
        }

        #endregion

        #region IExtendedLogger

        /// <summary>
        /// Writes a closing line with the hardware id and closes the file. A later entry opens it
        /// again and appends.
        /// </summary>
        public void CloseLogger()
        {
            lock (fileLock)
            {
                if (writer == null)
                    return;

                writer.WriteLine(Line(LogType.Log, LOG_TAG, "Log closed, HWID " + HWID));
                writer.Flush();
                writer.Dispose();
                writer = null;
            }
        }

        #endregion

        #region Private

        private void Write(LogType logType, string tag, object message, UnityEngine.Object context)
        {
            if (!IsLogTypeAllowed(logType))
                return;

            string text = Text(message);
            WriteLine(logType, tag, text);
            logHandler.LogFormat(logType, context, "{0}", tag == null ? text : tag + ": " + text);
        }

        private void WriteLine(LogType logType, string tag, string text)
        {
            lock (fileLock)
            {
                if (writer == null)
                {
                    Open();
                }
                writer.WriteLine(Line(logType, tag, text));
            }
        }

        private void Open()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            FileStream stream = new FileStream(FilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
            writer = new StreamWriter(stream) { AutoFlush = true };
            writer.WriteLine(Line(LogType.Log, LOG_TAG, "Log opened, HWID " + HWID));
        }

        private static string Line(LogType logType, string tag, string text)
        {
            string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            string level = logType.ToString().ToUpperInvariant();
            return tag == null
                ? string.Format("[{0}] [{1}] {2}", time, level, text)
                : string.Format("[{0}] [{1}] [{2}] {3}", time, level, tag, text);
        }

        private static string Text(object message)
        {
            if (message == null)
                return "Null";
            IFormattable formattable = message as IFormattable;
            return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : message.ToString();
        }

        /// <summary>
        /// The first 16 hex digits of a SHA-256 over the machine name and the physical addresses
        /// of its network interfaces other than loopback, taken in interface id order.
        /// </summary>
        private static string MachineHWID()
        {
            StringBuilder source = new StringBuilder(Environment.MachineName);
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces().OrderBy(n => n.Id, StringComparer.Ordinal))
            {
                if (nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                {
                    source.Append('|').Append(nic.GetPhysicalAddress());
                }
            }

            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(source.ToString()));
                return BitConverter.ToString(hash, 0, 8).Replace("-", string.Empty);
            }
        }

        #endregion
    }
}
