/*
 * Sends sendEvent on entering the state and on every frame while the perceived driving direction
 * disagrees with isCorrectVehicleDirection. The perception controller arrives through the
 * vehicle-ready subscription, and no check runs before it. The action never writes
 * isCorrectVehicleDirection, so the event repeats each frame until the state is left or the
 * variable changes.
 */
using HutongGames.PlayMaker;
using Perception;
using TellaDor;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Traffic Infractions")]
    [Tooltip("Gets feedback about the direction of the vehicle on the road")]
    public class CheckVehicleDirection : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [Tooltip("The event to send when the direction of the vehicle changes.")]
        public FsmEvent sendEvent;

        [Tooltip("Is correct the direction of the vehicle now?")]
        public FsmBool isCorrectVehicleDirection;
        
        private IVehicleService vehicleService;
        private IVehiclePerceptionController vehiclePerception;

        #region injection
        [Inject]
        public void PostInject(IVehicleService _vehicleService)
        {
            vehicleService = _vehicleService;

            vehicleService.SubscribeVehicleReady(onServiceReady);
        }

        private void onServiceReady()
        {
            vehiclePerception = vehicleService.MainVehicle.PerceptionController;
        }
        #endregion        

        #region callback method
        public override void OnEnter()
        {
            base.OnEnter();
            CheckDirection();
        }

        public override void OnUpdate()
        {
            CheckDirection();
        }

        private void CheckDirection()
        {

            if (ObjectUtil.IsNull(vehiclePerception))
            {
                return;
            }

            // Mismatch cases: the variable says correct but the vehicle drives the opposite way,
            // or it says incorrect but the vehicle does not; matching values send nothing.
            if ((isCorrectVehicleDirection.Value && vehiclePerception.IsDrivingInOppositeDirection) || (!isCorrectVehicleDirection.Value && !vehiclePerception.IsDrivingInOppositeDirection))
            {
                Fsm.Event(eventTarget, sendEvent);
            }            
        }

        #endregion  
    }
}
