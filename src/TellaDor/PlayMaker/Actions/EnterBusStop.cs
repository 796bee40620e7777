using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// Change transition when bus  is inside a busStop this actionTakes two parameters
    /// </summary>
    [ActionCategory("Traffic")]
    [Tooltip("Transition if the bus get in a bus stop")]
    public class EnterBusStop : FsmStateAction
    {
        #region public properties
        /// <summary>
        /// Vehicle transition to change
        /// </summary>
        public FsmEvent Transition;
        /// <summary>
        /// Bus stop
        /// </summary>
        public FsmObject busStop;
        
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
        /// Subscribes right away at injection, so stop events reach this action even before its
        /// state becomes active.
        /// </summary>
        [Inject]
        public void PostInject(ITrafficService trafficservice)
        {
            this.trafficservice = trafficservice;


			// The flag keeps OnEnter from adding a second subscription on the first entry.
			this.trafficservice.OnBusStopEvent += OnBusStopEvent;
			eventasigned = true;
        }
        /// <summary>
        /// this method is called when the state gets active
        /// </summary>
        public override void OnEnter()
        {
            // Subscribes again only when the flag is false. OnExit clears it, so the handler is
            // added back on each later entry.
            if (ObjectUtil.IsNotNull(this.trafficservice) && (!eventasigned))
            {
                this.trafficservice.OnBusStopEvent += OnBusStopEvent;
                eventasigned = true;
            }
        }

        /// <summary>
        /// Throws if injection never took place, because trafficservice would still be null.
        /// </summary>
        public override void OnExit()
        {
            this.trafficservice.OnBusStopEvent -= OnBusStopEvent;
            eventasigned = false;
        }

        /// <summary>
        /// Reacts only to stop entry; the busStop argument and the busStop field are not checked,
        /// so entering any stop fires Transition.
        /// </summary>
        private void OnBusStopEvent(TBusStopEventType e, IBusStop busStop)
        {
            if (ObjectUtil.IsNotNull(Transition) && e == TBusStopEventType.OnStopEnter)
            {
                Fsm.Event(Transition);
            }
        }
        #endregion
    }
}
