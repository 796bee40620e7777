using UnityEngine;
using TellaDor.SimulatorModes;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// Specifies if the active instance of JALTALOR is REPLAY
    /// </summary>
    [ActionCategory("JALTALOR Configuration")]
    public class IsReplayAction : FsmStateAction
    {
        [Inject]
        private ISimulatorModes simMode;

        /// <summary>
        /// Event to send when the current instance of JALTALOR is "REPLAY" mode
        /// </summary>
        public FsmEvent IsReplayEvent;
        /// <summary>
        /// Event to send when the current instance of JALTALOR is not in "REPLAY" mode
        /// </summary>
        public FsmEvent IsNotReplayEvent;
		/// <summary>
		/// Call back method when the state gets active
		/// </summary>
        public override void OnEnter()
        {
            if (simMode.IsReplayMode())
            {
                this.Fsm.Event(this.IsReplayEvent);
            }
            else
            {
                this.Fsm.Event(this.IsNotReplayEvent);
            }
            Finish();
		}
    }
}
