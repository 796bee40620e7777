/*
 * Holds the state while an emergency vehicle behind is within distance and sends sendContinueEvent
 * once that no longer holds, checking on entering the state and on every frame. The perception
 * controller comes from the vehicle-ready subscription; before it arrives the action continues.
 */
using HutongGames.PlayMaker;
using Perception;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [Tooltip("Checks the behavior of giving priority to emergency vehicle.")]
    [ActionCategory("Traffic Infractions")]
    public class GivePriorityToEmergencyVehicle : FsmStateAction
    {

        #region action variables
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [Tooltip("The event to send when there is a correct stop.")]
        public FsmEvent sendContinueEvent;

        [RequiredField]
        [Tooltip("Threshold distance to emergency vehicle")]
        public FsmFloat distance;

        #endregion action variables

        #region vehicle environment interfaces
        private IVehicleService vehicleService;
        private IVehiclePerceptionController vehiclePerception;
        #endregion vehicle environment interfaces

        #region InjectMethods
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
        #endregion InjectMethods

        #region PlaymakerCallbacks
        public override void OnEnter()
        {
            base.OnEnter();

            CheckPriority();
        }

        public override void OnUpdate()
        {
            CheckPriority();
        }
        #endregion PlaymakerCallbacks

        #region callback method
        private void CheckPriority()
        {
            // Example: distance 50; an emergency vehicle at 80 sends continue, one at 30 or
            // exactly 50 sends nothing, so the state holds.
            if (ObjectUtil.IsNull(vehiclePerception) || !vehiclePerception.HasEmergencyVehicleBehind ||
                vehiclePerception.EmergencyVehicleDistance > distance.Value)
            {
                // Sent on each frame the condition holds, with no once-only guard.
                Fsm.Event(eventTarget, sendContinueEvent);
            }
        }
        #endregion
    }
}
