/*
 * Raises sendInfractionEvent to eventTarget whenever the main vehicle's perception reports it has
 * stepped on a reserved node. The check runs on entry and on every update, and the action never
 * finishes by itself. The event is therefore sent on each update the condition holds while the
 * state stays active.
 */
using HutongGames.PlayMaker;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Traffic Infractions")]
    [Tooltip("Gets feedback when it has stepped on reserved node")]
    public class StepOnReservedNode : FsmStateAction
    {

        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [Tooltip("The event to send when exists infraction.")]
        [RequiredField]
        public FsmEvent sendInfractionEvent;

        private VehicleDynamics.IVehicleService vehicleService;
        private Perception.IVehiclePerceptionController vehiclePerception;

        [Inject]
        public void PostInject(VehicleDynamics.IVehicleService _vehicleService)
        {
            vehicleService = _vehicleService;
            // vehiclePerception stays null until the ready callback runs, and CheckYield does
            // nothing until then.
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
            if (ObjectUtil.IsNotNull(vehiclePerception) && vehiclePerception.HasSteppedOnReservedNode)
            {
                Fsm.Event(eventTarget, sendInfractionEvent);
            }
        }

    }

}
