using TellaDor.SimulatorModes;
using Zenject;
using UnityEngine;

namespace TellaDor.PlayMaker.Actions
{
    using HutongGames.PlayMaker;
    /// <summary>
    /// Specifies if the active instance of JALTALOR is "Professor-Instructor"
    /// </summary>
    [ActionCategory("JALTALOR Configuration")]
    public class IsPIAction : FsmStateAction
    {
        [Inject]
        private ISimulatorModes mode;

        /// <summary>
        /// Event to send when the current instance of JALTALOR is "Professor-Instructor"
        /// </summary>
        public FsmEvent IsPIEvent;
        /// <summary>
        /// Event to send when the current instance of JALTALOR is not "Professor-Instructor"
        /// </summary>
        public FsmEvent IsNotPiEvent;
		/// <summary>
		/// Call back method when the state gets active
		/// </summary>
        public override void OnEnter()
        {
			if (mode.IsInstructorMode()) {
                this.Fsm.Event(IsPIEvent);
            }
            if (mode.IsSimulationMode())
            {
                this.Fsm.Event(IsNotPiEvent);                
            }
            Finish();
		}
    }
}
