using HutongGames.PlayMaker;
using TellaDor.Log;
using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// Base of the actions that drive the GUI service (screens and popups); the FSM's injector
    /// fills the service.
    /// </summary>
    public abstract class GUIFsmStateAction : FsmStateAction
    {
        [Inject]
        protected IGUIService guiService;

        protected IExtendedLogger logger = LogManager.Instance.GetLogger();

        protected string logTag
        {
            get { return GetType().Name; }
        }
    }
}
