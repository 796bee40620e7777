using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// Gets whether the bus is in a wrong position at a bus stop
    /// </summary>
    [ActionCategory("Traffic")]
    [Tooltip("Get the correct position of the vehicle in a bus stop")]
    public class GetWrongBusPosition : FsmStateAction
    {
        /// <summary>
        /// Stays null without injection, and WrongPosition is then never updated.
        /// </summary>
        private IBusPassengersController passengerController;
        /// <summary>
        /// Wrong position flag
        /// </summary>
        public FsmBool WrongPosition;

        /// <summary>
        /// Repeat every frame.
        /// </summary>
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;



        [Inject]
        public void  PostInject(IBusPassengersController passengerController)
        {
            this.passengerController = passengerController;
        }

        /// <summary>
        /// Pass variable to global variable
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            GetIfWrongPosition();
            if (!everyFrame)
            {
                Finish();
            }
        }

        /// <summary>
        /// Pass variable to global variable in update execution
        /// </summary>
        public override void OnUpdate()
        {
            GetIfWrongPosition();
        }

        /// <summary>
        /// Copies the controller's wrong-position flag; nothing changes when the controller is
        /// absent.
        /// </summary>
        private void GetIfWrongPosition()
        {
            if (ObjectUtil.IsNotNull(this.passengerController))
            {
                WrongPosition.Value = this.passengerController.WrongPosition;
            }
        }
    }
}
