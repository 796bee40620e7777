using TellaDor.HUD;
using TellaDor.Log;
using TellaDor.Services.Orchestrator.Plugins;

namespace TellaDor.Services.Orchestrator
{
    /// <summary>
    /// Base of the orchestrator's plugins: raises their initialised, disposed and error events.
    /// Errors belong to the orchestrator plugins' group.
    /// </summary>
    public abstract class BaseOrchestratorPlugin : IOrchestratorPlugin
    {
        protected IExtendedLogger logger = LogManager.Instance.GetLogger();

        public event OrchestratorPluginEvent OnPluginInitialized;

        public event OrchestratorPluginEvent OnPluginDisposed;

        public event OrchestratorPluginErrorEvent OnPluginError;

        protected string logTag
        {
            get { return GetType().Name; }
        }

        public virtual void Initialize(IHUDMessage progressMessage)
        {
            logger.Log(logTag, "Initializing");
        }

        public abstract void Dispose();

        protected void Initialized()
        {
            if (OnPluginInitialized != null) OnPluginInitialized(this);
        }

        protected void Disposed()
        {
            if (OnPluginDisposed != null) OnPluginDisposed(this);
        }

        protected void Failed(int errorCode, string reason)
        {
            LogError(reason);
            if (OnPluginError != null) OnPluginError(ErrorCodes.GROUP_ORCHESTRATOR_PLUGINS, errorCode, reason);
        }

        protected void LogError(string message)
        {
            logger.LogError(logTag, message);
        }
    }
}
