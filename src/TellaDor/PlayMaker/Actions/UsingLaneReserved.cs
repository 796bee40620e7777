/*
 * Raises sendEvent to eventTarget on every update in which the main vehicle's perception reports
 * it is not in the correct lane, the inverse of UsingCorrectLane. Entry itself performs no check,
 * and the action never finishes on its own, so it keeps testing while the state is active.
 */
using HutongGames.PlayMaker;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Traffic Infractions")]
    [Tooltip("Gets feedback when vehicle is in an incorrect lane")]
    public class UsingLaneReserved : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [Tooltip("The event to send.")]
        [RequiredField]
        public FsmEvent sendEvent;

        private VehicleDynamics.IVehicleService vehicleService;
        private Perception.IVehiclePerceptionController vehiclePerception;

        [Inject]
        public void PostInject(VehicleDynamics.IVehicleService _vehicleService)
        {
            vehicleService = _vehicleService;
            vehicleService.SubscribeVehicleReady(onServiceReady);
        }

        private void onServiceReady()
        {
            vehiclePerception = vehicleService.MainVehicle.PerceptionController;
        }

        public override void OnEnter()
        {
            base.OnEnter();
        }

        public override void OnUpdate()
        {
            CheckLane();
        }

        private void CheckLane()
        {
            // A null perception sends nothing, so a vehicle that is not ready yet is not treated
            // as being in a wrong lane.
            if (ObjectUtil.IsNotNull(vehiclePerception) && !vehiclePerception.IsInCorrectLane)
            {
                Fsm.Event(eventTarget, sendEvent);
            }
        }

    }

}
