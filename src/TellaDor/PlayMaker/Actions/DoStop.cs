/*
 * Judges a stop sign: it latches stopSuccess once the speed falls within tolerance while a stop is
 * perceived, and sends sendContinueEvent or sendInfractionEvent according to the stop status.
 * OnEnter clears the latch and checks once, finishing at once unless everyFrame is set; otherwise
 * OnUpdate repeats the check. The perception controller comes from the vehicle-ready subscription,
 * and without it, or without a stop, the action sends sendContinueEvent.
 */
using HutongGames.PlayMaker;
using Perception;
using Perception.Stimulus;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
    [Tooltip("Gets feedback when exists a stop")]
    [ActionCategory("Traffic Infractions")]
    public class DoStop : FsmStateAction
    {

        #region action variables
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [Tooltip("The event to send when exists infraction.")]
        public FsmEvent sendInfractionEvent;

        [RequiredField]
        [Tooltip("The event to send when there is a correct stop.")]
        public FsmEvent sendContinueEvent;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [RequiredField]
        [Tooltip("Current vehicle speed.")]
        public FsmFloat speed; //speed in m/s

        /// <summary>
        /// Latched true for the rest of the state once a low speed is seen; only OnEnter clears it.
        /// </summary>
        private bool stopSuccess;
        #endregion action variables

        #region vehicle environment interfaces
        private IVehicleService vehicleService;
        private IVehiclePerceptionController vehiclePerception;
        #endregion vehicle environment interfaces

        [Tooltip("Tolerance for the Equal to 0 (speed in m/s).")]
        public float tolerance = 0.27f; //0.27    ~ 1km/hour          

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
        public override void Reset()
        {
            // -1 is outside the tolerance, so a reset speed does not count as stopped until a real
            // value is bound.
            speed = -1;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            stopSuccess = false;

            CheckStop();

            //check for finish conditions
            if (!everyFrame)
            {
                // Finish ends the action after this single check, so OnUpdate does not run for it.
                Finish();
            }
        }

        public override void OnUpdate()
        {
            CheckStop();

        }
        #endregion PlaymakerCallbacks

        private void CheckStop()
        {

            if (ObjectUtil.IsNull(vehiclePerception) || !vehiclePerception.HasStop)
            {
                // Sent on every frame while no stop is perceived.
                Fsm.Event(eventTarget, sendContinueEvent);
                return;
            }

            // Checked in every stop status, so a stop made before the crossing begins carries over
            // to Doing. Example: 0.2 m/s is within the default 0.27.
            if (Mathf.Abs(speed.Value) <= tolerance)
            {
                stopSuccess = true;
            }

            // The verdict is given only while crossing (Doing). Finished always continues. A stop
            // whose line lies in a stop trigger is judged by the trigger (ToRunAStopWithTrigger
            // instead of ToRunAStop): no event while in it, so the crossing is not left before it ends.
            if (vehiclePerception.CurrentStopStatus == PrioritySignalStimulus.IntersectionStatus.Doing)
            {
                if (stopSuccess)
                {
                    Fsm.Event(eventTarget, sendContinueEvent);
                }
                else if (!vehiclePerception.IsInStopTrigger)
                {
                    Fsm.Event(eventTarget, sendInfractionEvent);
                }
            }
            else if (vehiclePerception.CurrentStopStatus == PrioritySignalStimulus.IntersectionStatus.Finished)
            {
                Fsm.Event(eventTarget, sendContinueEvent);
            }
        }
    }
}
