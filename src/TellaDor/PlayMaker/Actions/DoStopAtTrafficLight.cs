/*
 * Judges a traffic light: a green light lets the state continue at any time, a stop counts only
 * while the light is seen ahead, and crossing decides between sendContinueEvent and
 * sendInfractionEvent. OnEnter clears both latches and checks once, finishing unless everyFrame is
 * set; OnUpdate repeats the same two checks. CheckGreenTrafficLight runs before CheckStop each
 * time, so on a green light continue can be sent twice in one frame. Without the perception
 * controller or a perceived light, CheckStop sends sendContinueEvent.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using Perception;
using Perception.Stimulus;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Traffic Infractions")]
    [Tooltip("Gets feedback to do stop at a traffic light")]
    public class DoStopAtTrafficLight : FsmStateAction
    {

        #region action variables
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [Tooltip("The event to send when exists infraction.")]
        public FsmEvent sendInfractionEvent;

        [RequiredField]
        [Tooltip("The event to send when there is a correct stop at a traffic light.")]
        public FsmEvent sendContinueEvent;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [RequiredField]
        [Tooltip("Current vehicle speed.")]
        public FsmFloat speed; //speed in m/s

        private bool stopSuccess;
        private bool trafficLightSuccess;
        #endregion action variables

        #region vehicle environment interfaces
        private IVehicleService vehicleService;
        private IVehiclePerceptionController vehiclePerception;
        #endregion vehicle environment interfaces

        [Tooltip("Tolerance for the Equal to 0 (speed in m/s).")]
        public float tolerance = 0.27f;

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
            // Clears the inspector settings; -1 for speed lies outside the tolerance, so it never
            // counts as stopped.
            eventTarget = null;
            sendInfractionEvent = null;
            sendContinueEvent = null;
            everyFrame = false;
            speed = -1;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            stopSuccess = false;
            trafficLightSuccess = false;

            //check for finish conditions
            CheckGreenTrafficLight();
            CheckStop();

            if (!everyFrame)
            {
                // Without everyFrame the action ends here and OnUpdate is not called.
                Finish();
            }
        }

        private void CheckGreenTrafficLight()
        {
            // Green alone is enough; no stop or crossing status is needed for this event.
            if (ObjectUtil.IsNotNull(vehiclePerception) && vehiclePerception.HasTrafficLight && (vehiclePerception.TrafficLightColor == TSTrafficLight.LightType.Green))
            {
                Fsm.Event(eventTarget, sendContinueEvent);
            }
        }

        public override void OnUpdate()
        {
            CheckGreenTrafficLight();
            CheckStop();
        }
        #endregion PlaymakerCallbacks

        private void CheckStop()
        {

            // Also sent when the light is no longer perceived, so losing it lets the state
            // continue.
            if (ObjectUtil.IsNull(vehiclePerception) || !vehiclePerception.HasTrafficLight)
            {
                Fsm.Event(eventTarget, sendContinueEvent);
                return;
            }

            // A stop only counts while approaching (the light seen, not yet crossed); standing
            // still inside the intersection does not.
            if (vehiclePerception.CurrentTrafficLightStatus == PrioritySignalStimulus.IntersectionStatus.Seen)
            {
                // Example: 0.1 m/s within the default 0.27 latches the stop; the latch lasts until
                // OnEnter runs again.
                if (Mathf.Abs(speed.Value) <= tolerance)
                {
                    stopSuccess = true;
                }
            }
            else if (vehiclePerception.CurrentTrafficLightStatus == PrioritySignalStimulus.IntersectionStatus.Doing)
            {
                // Crossing on red or yellow is always an infraction. Green needs no earlier stop;
                // any other color requires one.
                if (vehiclePerception.TrafficLightColor == TSTrafficLight.LightType.Green ||
                    (vehiclePerception.TrafficLightColor != TSTrafficLight.LightType.Red &&
                    vehiclePerception.TrafficLightColor != TSTrafficLight.LightType.Yellow &&
                    stopSuccess))
                {
                    Fsm.Event(eventTarget, sendContinueEvent);
                }
                else
                {
                    // Sent on every frame while crossing on red or yellow, or on another color
                    // without an earlier stop.
                    Fsm.Event(eventTarget, sendInfractionEvent);
                }
            }
        }
    }
}
