namespace TellaDor.Log
{
    /// <summary>
    /// Hands out the program's one logger. LogManager.Instance and Singleton&lt;LogManager&gt;.Instance
    /// are the same object, so every caller writes to the same log file.
    /// </summary>
    public class LogManager
    {
        private IExtendedLogger logger;

        /// <summary>
        /// Public and parameterless so that Singleton&lt;LogManager&gt; can create it.
        /// </summary>
        public LogManager()
        {
        }

        public static LogManager Instance
        {
            get { return Singleton<LogManager>.Instance; }
        }

        /// <summary>
        /// The logger is created on the first call; it opens its file on the first line written.
        /// </summary>
        public IExtendedLogger GetLogger()
        {
            if (logger == null)
            {
                logger = new SMKLogger();
            }
            return logger;
        }
    }
}
