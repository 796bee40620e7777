/*
 * Raises sendEvent to eventTarget on every update in which the main vehicle's perception reports
 * it is in the correct lane. OnEnter does not test the lane, so the first check comes on the first
 * update. The action never finishes by itself, so it keeps testing while the state is active.
 */
using HutongGames.PlayMaker;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Traffic Infractions")]
    [Tooltip("Gets feedback when vehicle is in a correct lane")]
    public class UsingCorrectLane : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [Tooltip("The event to send.")]
        public FsmEvent sendEvent;
        
        private VehicleDynamics.IVehicleService vehicleService;
        private Perception.IVehiclePerceptionController vehiclePerception;

        [Inject]
        public void PostInject(VehicleDynamics.IVehicleService _vehicleService)
        {
            vehicleService = _vehicleService;
            // Until the ready callback sets vehiclePerception, CheckLane sees null and sends
            // nothing.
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
            if (ObjectUtil.IsNotNull(vehiclePerception) && vehiclePerception.IsInCorrectLane)
            {
                Fsm.Event(eventTarget, sendEvent);
            }
        }

    }

}
