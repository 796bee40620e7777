/*
 * Compares the exit cause stored in an ExerciseResultConfiguration against the configured
 * ExitCause and sends Equal or Different, skipping an event that is not set. With EveryFrame
 * false, the check runs once on entry and the action finishes; otherwise it repeats on every
 * update.
 */
using HutongGames.PlayMaker;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("SMK Exercise")]
	public class ExecutionExitCompareAction : FsmStateAction
	{
		[RequiredField]
		public FsmObject ExerciseExitCauseResult;
		
		public ExecutionExitCause ExitCause;

		public bool EveryFrame;

		[Tooltip("Event sent if Exit Cause is equal")]
		public FsmEvent Equal;
		[Tooltip("Event sent if Exit Cause is different")]
		public FsmEvent Different;
		
		public override void Reset(){
			ExerciseExitCauseResult = null;
			ExitCause = ExecutionExitCause.EXERCISE_DONE;
			Equal = null;
			Different = null;
		}

		public override void OnEnter(){
			CompareExitCause();
			if (!EveryFrame)
			{
				Finish();
			}
		}

		public override void OnUpdate(){
			CompareExitCause();
		}
		
		/// <summary>
		/// Flags the action in the editor when neither event is set, since it then has no effect.
		/// </summary>
		public override string ErrorCheck()
		{
			if (FsmEvent.IsNullOrEmpty(Equal) &&
			    FsmEvent.IsNullOrEmpty(Different))
				return "Action sends no events!";
			return string.Empty;
		}

		void CompareExitCause(){
            // ExerciseExitCauseResult must hold an ExerciseResultConfiguration; another type makes
            // the cast throw.
            ExerciseResultConfiguration exerciseResultConfiguration =
			                (ExerciseResultConfiguration)ExerciseExitCauseResult.Value;
			

			if (ExitCause != exerciseResultConfiguration.ExerciseExitCause){
				if (Different != null){
					Fsm.Event(Different);
				}
			}else{
				if(Equal != null){
					Fsm.Event(Equal);
				}
			}
		}



	}

}
