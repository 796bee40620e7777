/*
 * Base for actions that start an interop operation on entry and leave the state once its outcome
 * is known. Subclasses set nextEvent, usually from a result callback, and OnUpdate fires it
 * exactly once, then finishes.
 */
using HutongGames.PlayMaker;
using TellaDor.Configuration;
using TellaDor.HUD;
using TellaDor.Log;
using TellaDor.Services;
using TellaDor.Services.Interop;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
	public abstract class InteropFsmStateAction : FsmStateAction
	{
		protected FsmEvent nextEvent;
		protected bool nextEventFired;
	
		[Inject]
		protected IInteropService InteropService;

		[Inject]
		protected IConfiguration Configuration;

		[Inject]
		protected IContextService ContextService;

		protected IInterOpResult storedResult;
		public abstract void ExecuteInteropOperation();

		protected IExtendedLogger logger = LogManager.Instance.GetLogger();
		private readonly string logTag = typeof(InteropFsmStateAction).ToString(); 

		override public void OnEnter(){
			base.OnEnter();
			// Cleared before ExecuteInteropOperation, so a result delivered during that call is
			// kept rather than wiped.
			nextEvent = null;
			nextEventFired = false;
			ExecuteInteropOperation();
		}

		public override void OnUpdate(){
			base.OnUpdate();
			if(nextEvent != null && !nextEventFired)
            {
				nextEventFired = true;
				Fsm.Event(nextEvent);
				Finish();
			}
		}
		
	}
}
