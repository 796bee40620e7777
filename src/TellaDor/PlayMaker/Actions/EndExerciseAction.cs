/*
 * Sends the exercise result held in ExerciseResult to the interop service and maps the answer to
 * EventContinue or EventError. The handler stores the result. On failure, OnUpdate builds error
 * popup data into storeInteropResultsIn before the base class fires the event once and finishes
 * the action.
 */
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
	public class EndExerciseAction : InteropFsmStateAction
	{
		[UIHint(UIHint.Variable)]
		public FsmEvent EventContinue;

		[UIHint(UIHint.Variable)]
		public FsmEvent EventError;

		[Tooltip("Variable with the result to view in the popup")]
		public FsmObject storeInteropResultsIn;

		public FsmObject ExerciseResult;

		private readonly string logTag = typeof (EndExerciseAction).ToString();

		public override void OnUpdate(){
			if (nextEvent != null && !nextEventFired && nextEvent == EventError){
			    PopUpData errorPopUpData = PopUpData.CreateInstance<PopUpData>();
	            // Exit is offered when the failure must interrupt the flow, OK otherwise.
	            errorPopUpData.buttons = (storedResult.HasToInterrupt) ? PopUpButtonOptions.Exit : PopUpButtonOptions.OK;
				errorPopUpData.message = storedResult.Message;
				errorPopUpData.title = "Error";
				storeInteropResultsIn.Value = errorPopUpData;
			}
			// Called after the popup data is stored, so the error event is raised only once the
			// popup variable is filled.
			base.OnUpdate();
		}
		override public void ExecuteInteropOperation()
	    {
	        logger.Log(logTag, "Executing Interop Operation: EndExerciseAction");
			InteropService.OnInteropResult += HandleOnInteropResult;
	        // ExerciseResult.Value must be an IExerciseResult or null; any other object makes the
	        // cast throw.
	        InteropService.EndExercise((IExerciseResult)ExerciseResult.Value);
	    }

		void HandleOnInteropResult(IInterOpResult result){
			InteropService.OnInteropResult -= HandleOnInteropResult;
			storedResult = result;
			if (result.Success){
				logger.Log(logTag, "Operation EndExerciseAction successfull");
				logger.Log(logTag, "Raise " + EventContinue.Name);
				nextEvent = EventContinue;
			}
			else{
	            logger.LogError(logTag, "Operation EndExerciseAction fail");
	            logger.Log(logTag, "Raise " + EventError.Name);
	            nextEvent = EventError;
			}

		}
	}
}
