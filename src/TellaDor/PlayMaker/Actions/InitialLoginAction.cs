/*
 * Runs the initial login through the interop service and routes the answer to one of three events:
 * continuing user, new user or error. The handler stores the result in lastInteropResult. On
 * error, OnUpdate writes popup data into the FSM variable named by storeInteropResultsIn before
 * the base class fires the event once.
 */
using HutongGames.PlayMaker;
using TellaDor;
using TellaDor.PlayMaker;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Interop;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("SMK Interop")]
	public class InitialLoginAction : InteropFsmStateAction
	{
		/// <summary>
		/// Return code that sends eventContinueUser instead of the success or error path.
		/// </summary>
		public int ContinueUserErrorCode;
		[UIHint(UIHint.Variable)]
		public FsmInt responseResult;
		
		[UIHint(UIHint.Variable)]
		public FsmEvent eventNewUser;
		
		[UIHint(UIHint.Variable)]
		public FsmEvent eventContinueUser;
		
		[UIHint(UIHint.Variable)]
		public FsmEvent eventError;
		
		[Tooltip("Variable with the result to view in the popup")]
		public FsmObject storeInteropResultsIn;

		private IInterOpResult lastInteropResult;
	    private readonly string logTag = typeof (InitialLoginAction).ToString();

		override public void ExecuteInteropOperation()
	    {
		    logger.Log(logTag, "Executing Interop Operation: InitialLoginAction");
			InteropService.OnInteropResult += HandleOnInteropResult;
			InteropService.InitialLogin();
		}

	    public override void OnUpdate()
	    {
		    if (nextEvent != null && !nextEventFired && nextEvent == eventError)
		    {
			    PopUpData errorPopUpData = PopUpData.CreateInstance<PopUpData>();
			    errorPopUpData.title = "Error";
			    // Falls back to a fixed message when no result has been stored.
			    errorPopUpData.message = lastInteropResult != null ? lastInteropResult.Message : "Unknown error";
			    Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = errorPopUpData;
		    }
		    base.OnUpdate();
	    }

	    void HandleOnInteropResult(IInterOpResult result)
	    {
		    InteropService.OnInteropResult -= HandleOnInteropResult;
		    lastInteropResult = result;
		    // Tested before Success, so a match wins. Example: with ContinueUserErrorCode 3,
		    // ReturnCode 3 raises eventContinueUser whether Success is true or false, while
		    // ReturnCode 0 with Success true raises eventNewUser.
		    if (result.ReturnCode == ContinueUserErrorCode)
		    {
				logger.Log(logTag, "Return code == ContinueUserErrorCode [" + ContinueUserErrorCode + "]");
				logger.Log(logTag, "Raise " + eventContinueUser.Name);
			    nextEvent = eventContinueUser;
		    }
		    else if (result.Success)
		    {
			    logger.Log(logTag, "Operation InitialLoginAction successfull");
			    logger.Log(logTag, "Raise " + eventNewUser.Name);

			    nextEvent = eventNewUser;
		    }
		    else
		    {
			    logger.Log(logTag, "Operation InitialLoginAction fail");
			    logger.Log(logTag, "Raise " + eventError.Name);
			    nextEvent = eventError;
		    }
	    }
	}
}
