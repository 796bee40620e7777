/*
 * Ends the current exercise through the interop service without passing any result, then continues
 * the FSM with EventContinue whatever the service answers. The handler unsubscribes itself on its
 * first call, and the base class fires the chosen event on the next update.
 */
using HutongGames.PlayMaker;
using TellaDor;
using TellaDor.PlayMaker;
using TellaDor.Services;
using TellaDor.Services.Interop;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("SMK Interop")]
	public class CancelExerciseAction : InteropFsmStateAction
	{
		[UIHint(UIHint.Variable)]
		public FsmEvent EventContinue;

		public FsmObject ExerciseResult;

		private readonly string logTag = typeof (CancelExerciseAction).ToString();

		public override void OnUpdate()
	    {
			base.OnUpdate();
		}

	    override public void ExecuteInteropOperation()
	    {
	        logger.Log(logTag, "Executing Interop Operation: EndExerciseAction");
	        InteropService.OnInteropResult += HandleOnInteropResult;
	        ExerciseResult = null;
	        InteropService.EndExercise((IExerciseResult)(object)ExerciseResult);
	    }

		void HandleOnInteropResult(IInterOpResult result){
			InteropService.OnInteropResult -= HandleOnInteropResult;
	        nextEvent = EventContinue;
	    }
	}
}
