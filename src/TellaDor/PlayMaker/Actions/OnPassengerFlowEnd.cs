using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// Change transition when the passenger flow at a bus stop ends
    /// </summary>
    [ActionCategory("Traffic")]
    [Tooltip("Transition if passenger flow is interrumped and return an enum")]
    public class OnPassengerFlowEnd : FsmStateAction
    {
        #region public properties
        /// <summary>
        /// Success trasition
        /// </summary>
        public FsmEvent Success;
        /// <summary>
        /// Fail transition
        /// </summary>
        public FsmEvent Fail;
        /// <summary>
        /// how finish
        /// </summary>
        public FsmEnum result;

        #endregion
        #region private members
        /// <summary>
        /// transition event check
        /// </summary>
        private bool eventasigned;

        /// <summary>
        /// Assigned in PostInject, which also subscribes to the flow-stop event.
        /// </summary>
        private IBusPassengersController passengerController;
        #endregion
        #region public methods
        /// <summary>
        /// Subscribes at injection, so a flow stop can send Success or Fail even before this state
        /// is entered.
        /// </summary>
        [Inject]
        public void PostInject(IBusPassengersController passengerController)
        {
            this.passengerController = passengerController;
            this.passengerController.OnPassengerFlowStop += OnBusStopEvent;
            eventasigned = true;
        }


        /// <summary>
        /// this method is called when the state gets active
        /// </summary>
        public override void OnEnter()
        {
            // OnExit resets the flag, so every later entry subscribes again; the injection
            // subscription covers the first entry.
            if (ObjectUtil.IsNotNull(this.passengerController)&&(!eventasigned))
            {
                this.passengerController.OnPassengerFlowStop += OnBusStopEvent;
                eventasigned = true; 
            }
        }

        /// <summary>
        /// On State Exit Method
        /// </summary>
        public override void OnExit()
        {
            // Throws if injection never happened.
            this.passengerController.OnPassengerFlowStop -= OnBusStopEvent;
            eventasigned = false;
        }

        /// <summary>
        /// Stores the outcome in the enum field and sends Success only for BusStopFinishedOk when Success
        /// is set; every other case, and a BusStopFinishedOk with no Success, sends Fail if it is set.
        /// </summary>
        private void OnBusStopEvent(BusStopResult result)
        {
            this.result.Value = result;
            if ((result == BusStopResult.BusStopFinishedOk)&&(ObjectUtil.IsNotNull(Success)))
            {
                Fsm.Event(Success);
            }
            else if(ObjectUtil.IsNotNull(Fail))
            {
                Fsm.Event(Fail);
            }
        }
        #endregion
    }
}
