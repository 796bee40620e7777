using HutongGames.PlayMaker;
using TellaDor;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// Sends sendEvent when the main vehicle's perception sees a red or yellow light and reports
    /// that the vehicle is crossing its line (Doing): it is on a red light.
    /// </summary>
    [ActionCategory("Traffic Infractions")]
    [Tooltip("Gets feedback when exists a red or yellow traffic light")]
    public class HasRedTrafficLight : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;
        [Tooltip("The event to send.")]
        [RequiredField]
        public FsmEvent sendEvent;
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        private VehicleDynamics.IVehicleService vehicleService;
        private Perception.IVehiclePerceptionController vehiclePerception;

        [Inject]
        public void PostInject(VehicleDynamics.IVehicleService _vehicleService)
        {
            vehicleService = _vehicleService;
            // The perception controller is taken from the service's callback rather than here,
            // because the main vehicle may not be ready at injection time.
            vehicleService.SubscribeVehicleReady(onServiceReady);
        }

        private void onServiceReady()
        {
            vehiclePerception = vehicleService.MainVehicle.PerceptionController;
        }

        public override void Reset()
        {
            eventTarget = null;
            sendEvent = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            CheckTrafficLight();

            // Without everyFrame the check runs once on entry and the action finishes, so a later
            // violation in the same state goes unnoticed.
            if (!everyFrame)
            {
                Finish();
            }
        }


        public override void OnUpdate()
        {
            CheckTrafficLight();
        }

        private void CheckTrafficLight()
        {
            // Until the vehicle-ready callback has run, vehiclePerception is null and no event is
            // sent, so a state entered before the vehicle exists fires nothing on that frame.
            if (ObjectUtil.IsNotNull(vehiclePerception) && vehiclePerception.HasTrafficLight)
            {
                // A colour match alone is not enough; the event fires only when the perception
                // status also reports the crossing (Doing), so a yellow light fires only while the
                // vehicle crosses.
                if (vehiclePerception.TrafficLightColor == TSTrafficLight.LightType.Red ||
                    vehiclePerception.TrafficLightColor == TSTrafficLight.LightType.Yellow)
                {
                    if (vehiclePerception.CurrentTrafficLightStatus == Perception.Stimulus.PrioritySignalStimulus.IntersectionStatus.Doing)
                    {
                        Fsm.Event(eventTarget, sendEvent);
                    }
                }
            }
        }

    }

}
