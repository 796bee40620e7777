/*
 * Raises sendInfractionEvent to eventTarget whenever the main vehicle's perception reports a step
 * onto a pedestrian crossing. It checks on entry and on every update, has no everyFrame switch and
 * never calls Finish, so it keeps checking while the state is active.
 */
using HutongGames.PlayMaker;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{

    [Tooltip("Gets feedback when it has stepped on reserved node for one pedestrian")]
    [ActionCategory("Traffic Infractions")]
    public class StepOnReservedNodeForPedestrian : FsmStateAction
    {

        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [Tooltip("The event to send when exists infraction.")]
        public FsmEvent sendInfractionEvent;

        private VehicleDynamics.IVehicleService vehicleService;
        private Perception.IVehiclePerceptionController vehiclePerception;

        [Inject]
        public void PostInject(VehicleDynamics.IVehicleService _vehicleService)
        {
            vehicleService = _vehicleService;
            // The perception controller is taken from the main vehicle only once the service
            // reports it ready; before that, vehiclePerception is null.
            vehicleService.SubscribeVehicleReady(onServiceReady);
        }

        private void onServiceReady()
        {
            vehiclePerception = vehicleService.MainVehicle.PerceptionController;
        }

        public override void Reset()
        {
            eventTarget = null;
            sendInfractionEvent = null;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            CheckYield();
        }

        public override void OnUpdate()
        {
            CheckYield();
        }

        private void CheckYield()
        {
            // Only the pedestrian crossing flag counts here, not the general reserved node flag.
            if (ObjectUtil.IsNotNull(vehiclePerception) && vehiclePerception.HasSteppedOnPedestrianCrossing)
            {
                Fsm.Event(eventTarget, sendInfractionEvent);
            }

        }

    }

}
