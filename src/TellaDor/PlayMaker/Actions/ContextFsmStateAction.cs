namespace TellaDor.PlayMaker.Actions
{
    using HutongGames.PlayMaker;
	using TellaDor.Log;
	using TellaDor.Services;
	using TellaDor.Services.Interop;
	using TellaDor.Configuration;
	using Zenject;

    /// <summary>
    /// Base action for context actions
    /// </summary>
    public abstract class ContextFsmStateAction : FsmStateAction
    {
        #region private memmbers
        /// <summary>
        /// Service to obtain data
        /// </summary>
        [Inject]
        protected IContextService ContextService;
        [Inject]
        protected IConfiguration Configuration;
        /// <summary>
        /// operation result
        /// </summary>
        protected IInterOpResult result;
        #endregion

        #region Public methods
        public override void OnEnter()
        {
            ExecuteContextOperation();
        }
        #endregion

        #region protected abstract methods
        /// <summary>
        /// Abstract method to exectu action
        /// </summary>
        public abstract void ExecuteContextOperation();
        #endregion

        /// <summary>
        /// Created at construction, so LogManager has to exist before the action is built.
        /// </summary>
        protected IExtendedLogger logger = LogManager.Instance.GetLogger();
    }
}
