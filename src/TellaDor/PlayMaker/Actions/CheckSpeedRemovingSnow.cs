/*
 * Flags a snowplow that removes snow faster than the allowed speed. PostInject stores the
 * services, starts the confirmation window at the injection time and subscribes to vehicle
 * readiness, which fetches the ISnowPlow. OnUpdate idles until the plow and the deformable surface
 * exist, re-arms the report while the blades are not confirmed in the snow, and otherwise lets
 * CheckSpeed compare the speed with the tighter of two limits. CheckSpeed sends the event once per
 * run of over-limit frames and re-arms when the speed falls back.
 */
using HutongGames.PlayMaker;
using Perception;
using UnityEngine;
using VehicleDynamics;
using TellaDor.Services.EnvironmentService;
using Zenject;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Snowplow Infractions")]
    [Tooltip("Gets feedback when snow is removed at high speed")]
    public class CheckSpeedRemovingSnow : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;
        [Tooltip("Vehicle speed.")]
        public FsmFloat vehicleSpeed;
        [Tooltip("Maximum road speed.")]
        public FsmFloat maxRoadSpeed;
        /// <summary>
        /// Multiplied directly with maxRoadSpeed, so it acts as a fraction: 0.6 means 60% of the
        /// road speed.
        /// </summary>
        [Tooltip("Maximum permissible speed percentage with respect to road speed")]
        public float roadSpeedPercentage;
        [Tooltip("Maximum permissible vehicle speed.")]
        public float maxAllowedSpeed;
        [Tooltip("Negligible Hdif.")]
        public float negligibleHDif;
        [Tooltip("Time needed to confirm that snow is not being removed.")]
        public float confirmationTime;
        [Tooltip("The event to send when there is a infraction.")]
        [RequiredField]
        public FsmEvent sendInfractionEvent;

        private IVehiclePerceptionController _vehiclePerception;

        private IVehicleService _vehicleService;

        private IEnvironmentComponents _environmentComponents;
        private ISnowPlow _snowPlow;
        private bool _reportedAvailable;

        private bool _saveAffectedHeight;
        private float _possibleFalsePositiveTime;


        #region injection

        [Inject]
        public void PostInject(IVehicleService vehicleService, IEnvironmentComponents environmentComponents)
        {
            _vehicleService = vehicleService;
            _environmentComponents = environmentComponents;

            vehicleService.SubscribeVehicleReady(onServiceReady);

            // Starts the confirmation window here, so blade contact counts only once
            // confirmationTime has passed since injection.
            _possibleFalsePositiveTime = Time.time;
            _reportedAvailable = true;
        }

        private void onServiceReady()
        {
            _vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
            _snowPlow = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISnowPlow>();
        }

        #endregion injection

        #region Override

        public override void OnEnter()
        {
            base.OnEnter();
        }

        public override void OnUpdate()
        {
            if (ObjectUtil.IsNull(_environmentComponents.DeformableSurfaceEnvironment) || ObjectUtil.IsNull(_snowPlow))
            {
                return;
            }

            // No snow check here: only blade contact gates the speed check.
            if (!IsShovelLowerThanTheSnow())
            {
                _reportedAvailable = true;
                return;
            }

            CheckSpeed();

        }

        private bool IsShovelLowerThanTheSnow()
        {
            float HDif = _snowPlow.LeftBlade.AffectedHeight;
            if (_snowPlow.RightBlade.AffectedHeight > HDif)
            {
                HDif = _snowPlow.RightBlade.AffectedHeight;
            }

            // 0 makes the result false inside the window, so contact regained within
            // confirmationTime of the last drop to zero is ignored until the window ends.
            float report = 0;

            if (HDif > 0.0f)
            {
                _saveAffectedHeight = true;
            }

            if (_saveAffectedHeight && HDif <= 0.0f)
            {
                _possibleFalsePositiveTime = Time.time;
                _saveAffectedHeight = false;
            }

            if (Time.time - _possibleFalsePositiveTime > confirmationTime)
            {
                report = HDif;
            }

            return report > negligibleHDif;
        }

        public override void OnExit()
        {
            base.OnExit();
        }


        #endregion

        #region Report

        private void CheckSpeed()
        {
            // Skips the frame, without re-arming, when either speed variable is missing.
            if (ObjectUtil.IsNull(vehicleSpeed) || ObjectUtil.IsNull(maxRoadSpeed))
            {
                return;
            }

            // The lower limit wins. Example: road 50, fraction 0.6 gives 30, maxAllowedSpeed 40,
            // so the limit is 30 and a speed of 35 is reported; an equal speed is not.
            if (vehicleSpeed.Value > Mathf.Min(maxRoadSpeed.Value * roadSpeedPercentage, maxAllowedSpeed))
            {
                if (_reportedAvailable)
                {
                    Fsm.Event(eventTarget, sendInfractionEvent);
                    _reportedAvailable = false;
                }
            }
            else
            {
                _reportedAvailable = true;
            }

        }

        #endregion

    }
}
