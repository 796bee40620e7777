/*
 * Watches the main vehicle's perception for a stop crossing and raises sendEvent to eventTarget.
 * The perception controller is set only after the vehicle service reports the vehicle ready, so
 * until then every check does nothing. With everyFrame false, the check runs once on entry and the
 * action finishes, so a crossing that begins later is only seen with everyFrame on.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Zenject;

using UnityEngine;

namespace TellaDor.PlayMaker.Actions
{

    /// <summary>
    /// Sends sendEvent when a stop is in view and the perception reports the vehicle in its
    /// intersection (Doing), past the stop line.
    /// </summary>
    [ActionCategory("Traffic Infractions")]
    [Tooltip("Gets feedback when exists a stop")]
    public class HasStop : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [Tooltip("The event to send.")]
        public FsmEvent sendEvent;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        private VehicleDynamics.IVehicleService vehicleService;
        private Perception.IVehiclePerceptionController vehiclePerception;

        [Inject]
        public void PostInject(VehicleDynamics.IVehicleService _vehicleService)
        {
            vehicleService = _vehicleService;
            // vehiclePerception stays null until the ready callback runs, which is why CheckStop
            // tests it before use.
            vehicleService.SubscribeVehicleReady(onServiceReady);
        }

        private void onServiceReady()
        {
            vehiclePerception = vehicleService.MainVehicle.PerceptionController;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            CheckStop();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            CheckStop();
        }

        private void CheckStop()
        {
            if (ObjectUtil.IsNotNull(vehiclePerception) && vehiclePerception.HasStop)
            {
                // Seeing a stop alone sends nothing; only the Doing status does.
                if (vehiclePerception.CurrentStopStatus == Perception.Stimulus.PrioritySignalStimulus.IntersectionStatus.Doing)
                {
                    Fsm.Event(eventTarget, sendEvent);
                }
            }

        }
    }
}
