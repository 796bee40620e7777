using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// Change transition when the passenger flow at a bus stop starts
    /// </summary>
    [ActionCategory("Traffic")]
    [Tooltip("Transition if passenger flow started")]
    public class OnPassengerFlowStart : FsmStateAction
    {
        #region public properties
        /// <summary>
        /// Passinger flow start new transition to change
        /// </summary>
        public FsmEvent Transition;

        #endregion
        #region private members
        /// <summary>
        /// transition event check
        /// </summary>
        private bool eventasigned;

        /// <summary>
        /// Assigned in PostInject, which also subscribes to the flow-start event.
        /// </summary>
        private IBusPassengersController passengerController;

        #endregion
        #region public methods
        /// <summary>
        /// Subscribes at injection so that a flow start is caught even before the state first
        /// activates.
        /// </summary>
        [Inject]
        public void PostInject(IBusPassengersController passengerController)
        {
            this.passengerController = passengerController;
            this.passengerController.OnPassengersFlowStart += OnBusStopEvent;
            eventasigned = true;
        }


        /// <summary>
        /// this method is called when the state gets active
        /// </summary>
        public override void OnEnter()
        {
            // The flag cleared in OnExit makes later entries subscribe again.
            if (ObjectUtil.IsNotNull(this.passengerController) && (!eventasigned))
            {
                this.passengerController.OnPassengersFlowStart += OnBusStopEvent;
                eventasigned = true;
            }
        }

        /// <summary>
        /// On State Exit Method
        /// </summary>
        public override void OnExit()
        {
            // Unsubscribes and clears the flag; without injection this throws.
            this.passengerController.OnPassengersFlowStart -= OnBusStopEvent;
            eventasigned = false;
        }

        private void OnBusStopEvent()
        {
            if (ObjectUtil.IsNotNull(Transition))
            {
                Fsm.Event(Transition);
            }
        }
        #endregion
    }
}
