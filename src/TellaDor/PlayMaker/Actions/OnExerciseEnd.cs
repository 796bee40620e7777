using HutongGames.PlayMaker;
using Zenject;
using TellaDor.Services;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("Statistics")]
	[Tooltip("Set true FsmBool when a Collision occurs")]
	public class OnExerciseEnd : FsmStateAction
	{
		/// <summary>
		/// Null until a simulation scene's container injects it (outside one there is none to
		/// inject); OnEnter checks for that.
		/// </summary>
		private IOrchestrator orchestrator = null;
		public OnExerciseEnd()
		{
		}

		[Inject]
		public void PostInject([InjectOptional] IOrchestrator orchestrator)
		{
			this.orchestrator = orchestrator;
		}

		/// <summary>
		/// Ends the exercise only when the orchestrator is injected and ready. Otherwise Finish is
		/// never called and the state stays active.
		/// </summary>
		public override void OnEnter()
		{
			if (ObjectUtil.IsNotNull(this.orchestrator) && this.orchestrator.OrchestratorReady)
			{
				this.orchestrator.InvokeEndExercise();
				Finish();
			}
		}
	}
}
