/*
 * Starts an exercise through the injected interop service and turns its asynchronous answer into
 * an FSM event. ExecuteInteropOperation subscribes HandleOnInteropResult before calling
 * BeginExercise. The handler unsubscribes itself, stores the result and picks EventContinue or
 * EventError, and the base OnUpdate fires that choice once. On success the session start time is
 * written to the context service. On failure, OnUpdate first fills StoreInteropResultsIn with
 * popup data built from the stored result.
 */
using System;
using HutongGames.PlayMaker;
using TellaDor;
using TellaDor.HUD;
using TellaDor.PlayMaker;
using TellaDor.Services;
using TellaDor.Services.Interop;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("SMK Interop")]
	public class BeginExerciseAction : InteropFsmStateAction
	{
		[UIHint(UIHint.Variable)]
		public FsmEvent EventContinue;

		[UIHint(UIHint.Variable)]
		public FsmEvent EventError;

		[Tooltip("Variable with the result to view in the popup")]
		public FsmObject StoreInteropResultsIn;


	    private readonly string logTag = typeof (BeginExerciseAction).ToString();

		public override void OnUpdate()
		{
			if (nextEvent != null && !nextEventFired && nextEvent == EventError)
			{
			    PopUpData errorPopUpData = PopUpData.CreateInstance<PopUpData>();
	            // A failure that must interrupt offers only Exit; any other failure offers OK.
	            errorPopUpData.buttons = (storedResult.HasToInterrupt) ? PopUpButtonOptions.Exit : PopUpButtonOptions.OK;
				errorPopUpData.message = storedResult.Message;
				errorPopUpData.title = "Error";
				StoreInteropResultsIn.Value = errorPopUpData;
			}
			base.OnUpdate();
		}
		override public void ExecuteInteropOperation()
	    {
		    logger.Log(logTag, "Executing Interop Operation: BeginExerciseAction");
			// Subscribing before the call means a result raised synchronously inside BeginExercise
			// is still caught.
			InteropService.OnInteropResult += HandleOnInteropResult;
			InteropService.BeginExercise();
		}

		void HandleOnInteropResult(IInterOpResult result)
	    {
			InteropService.OnInteropResult -= HandleOnInteropResult;
			storedResult = result;
			if (result.Success)
	        {
				logger.Log(logTag, "Operation BeginExerciseAction successfull");
				logger.Log(logTag, "Raise " + EventContinue.Name);
			    // Written as local time with a 24-hour clock, before nextEvent is set.
			    ContextService.SetVariableValue("SessionBeginTime", string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now));
	            nextEvent = EventContinue;
			}
	        else
	        {
	            logger.Log(logTag, "Operation BeginExerciseAction fail");
	            logger.Log(logTag, "Raise " + EventError.Name);
	            nextEvent = EventError;
			}

		}
	}
}
