using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// Global Varible with Differente numbers of passengers in the bus
    /// </summary>
    [ActionCategory("Traffic")]
    [Tooltip("Return The Passegers still waiting for entering")]
    public class GetPassengersOutToEnter : FsmStateAction
    {
        /// <summary>
        /// Traffic service
        /// </summary>
        private ITrafficService trafficservice;

        /// <summary>
        /// bustop data
        /// </summary>
        public FsmObject bustop;

        /// <summary>
        /// Global variable for Get The number of passengers in bus
        /// </summary>
        public FsmInt Passengers;

        /// <summary>
        /// Repeat every frame.
        /// </summary>
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;



        /// <summary>
        /// Only the ready flag of the service is used; the count comes from the bus stop object.
        /// </summary>
        [Inject]
        public void PostInject(ITrafficService trafficservice)
        {
            this.trafficservice = trafficservice;
        }

        /// <summary>
        /// On Enter State
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            DoGetPassengers();
            if (!everyFrame)
            {
                Finish();
            }
        }

        /// <summary>
        /// On Update State
        /// </summary>
        public override void OnUpdate()
        {
            DoGetPassengers();   
        }

        /// <summary>
        /// Do Get the number of passengers for current busStop
        /// </summary>
        void DoGetPassengers()
        {
            if (trafficservice.IsServiceReady && ObjectUtil.IsNotNull(bustop) && bustop.Value is IBusStop)
            {
                
                Passengers.Value = (bustop.Value as IBusStop).PassengersCount;
            }
        }
    }
}
