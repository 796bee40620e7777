using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// Change transition when bus leaves a busStop
    /// </summary>
    [ActionCategory("Traffic")]
    [Tooltip("Transition if the bus gets out of the bus stop")]
    public class ExitBusStop : FsmStateAction
    {
        #region public properties
        /// <summary>
        /// Vehicle transition to change
        /// </summary>
        public FsmEvent Transition;
        #endregion

        #region private members
        /// <summary>
        /// check variable
        /// </summary>
        private bool eventasigned;

        /// <summary>
        /// Context service
        /// </summary>
        private ITrafficService trafficservice;
        #endregion
        #region public methods
        /// <summary>
        /// Subscribes as soon as injection happens, so stop-exit events can fire Transition even
        /// while this state is not active.
        /// </summary>
        [Inject]
        public void PostInject(ITrafficService trafficservice)
        {
            this.trafficservice = trafficservice;


			// Setting the flag stops OnEnter from subscribing a second time.
			this.trafficservice.OnBusStopEvent += OnBusStopEvent;
			eventasigned = true;
        }
        /// <summary>
        /// this method is called when the state gets active
        /// </summary>
        public override void OnEnter()
        {
            // OnExit clears the flag, so once the state has been left this block subscribes
            // again on the next entry.
            if (ObjectUtil.IsNotNull(this.trafficservice) && (!eventasigned))
            {
                this.trafficservice.OnBusStopEvent += OnBusStopEvent;
                eventasigned = true;
            }
        }

        /// <summary>
        /// Unsubscribing needs trafficservice; without injection this line throws.
        /// </summary>
        public override void OnExit()
        {
            this.trafficservice.OnBusStopEvent -= OnBusStopEvent;
            eventasigned = false;
        }

        /// <summary>
        /// Only OnStopExit fires Transition; leaving any stop counts.
        /// </summary>
        private void OnBusStopEvent(TBusStopEventType e, IBusStop busStop)
        {
            if (ObjectUtil.IsNotNull(Transition) && e == TBusStopEventType.OnStopExit)
            {
                Fsm.Event(Transition);
            }
        }
        #endregion
    }
}
