using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// Global Varible with Differente numbers of passengers in the bus
    /// </summary>
    [ActionCategory("Traffic")]
    [Tooltip("Return The Passegers still waiting for getting out")]
    public class GetPassengersInToExit : FsmStateAction
    {
       /// <summary>
       /// Source of the count; without injection Passengers keeps its old value.
       /// </summary>
       private IBusPassengersController passengersController;
       
       /// <summary>
        /// Global variable for Get The number of passengers in bus
        /// </summary>
        public FsmInt Passengers;

        /// <summary>
        /// Repeat every frame.
        /// </summary>
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;




        [Inject]
        public void PostInject(IBusPassengersController passengersController)
        {
            this.passengersController = passengersController;
        }

        /// <summary>
        /// On Enter State
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            DoGetPassengers();
            if(!everyFrame)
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
            if (ObjectUtil.IsNotNull(passengersController))
            {
                Passengers.Value = this.passengersController.NumPassengersWaitingToExit;
            }
        }
    }
}
