using TellaDor.HUD;
using TellaDor.Log;

namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Base of the orchestrator plugins: a plugin does its work in Initialize and reports the end
    /// with Initialized, a fatal error with Failed (an orchestrator plugins' error code), and the
    /// release of its resources with Disposed.
    /// </summary>
    public abstract class BaseOrchestratorPlugin : IOrchestratorPlugin
    {
        private readonly string logTag;
        private readonly IExtendedLogger logger;

        public event OrchestratorPluginEvent OnPluginInitialized;
        public event OrchestratorPluginEvent OnPluginDisposed;
        public event OrchestratorPluginErrorEvent OnPluginError;

        protected BaseOrchestratorPlugin()
        {
            logTag = GetType().Name;
            logger = LogManager.Instance.GetLogger();
        }

        public virtual void Initialize(IHUDMessage progressMessage)
        {
            logger.Log(logTag, "Initialize");
        }

        public abstract void Dispose();

        protected void Initialized()
        {
            logger.Log(logTag, "Initialized");
            if (OnPluginInitialized != null)
            {
                OnPluginInitialized(this);
            }
        }

        protected void Disposed()
        {
            if (OnPluginDisposed != null)
            {
                OnPluginDisposed(this);
            }
        }

        protected void Failed(int errorCode, string reason)
        {
            LogError(reason);
            if (OnPluginError != null)
            {
                OnPluginError(ErrorCodes.GROUP_ORCHESTRATOR_PLUGINS, errorCode, reason);
            }
        }

        protected void LogError(string message)
        {
            logger.LogError(logTag, message);
        }
    }
}
