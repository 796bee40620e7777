/*
 * Flags a snowplow that runs over snowy ground at speed while its blades are not cutting snow.
 * PostInject stores the services and subscribes to vehicle readiness, and onServiceReady later
 * fetches the ISnowPlow, so OnUpdate idles until both the plow and the deformable surface exist.
 * OnUpdate checks snow, then speed, then blade contact, and calls ReportInfringement only when all
 * three allow it; _reportedAvailable is the flag they share for once-only reporting. The blade
 * check keeps timing state across frames in _saveAffectedHeight and _possibleFalsePositiveTime.
 */
using HutongGames.PlayMaker;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using VehicleDynamics;
using Perception;
using Zenject;
using TellaDor.Services;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// Sends sendInfractionEvent once per continuous run of frames where all checks pass (on snow,
    /// moving, the shovel out of the snow, as the other snow actions judge snow and shovel). Any
    /// failed check re-arms the report.
    /// </summary>
    [Tooltip("Gets feedback when there is snow and the shovel is up")]
    [ActionCategory("Snowplow Infractions")]
    public class CheckShovelWithSnow : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;
        [Tooltip("Vehicle speed.")]
        public FsmFloat vehicleSpeed;
        /// <summary>
        /// Threshold for the higher blade AffectedHeight once the confirmation window has passed; a
        /// height at or below it means the shovel is out of the snow.
        /// </summary>
        [Tooltip("Negligible Hdif.")]
        public float negligibleHDif;
        /// <summary>
        /// The speed must be strictly above this value; an equal speed re-arms the report.
        /// </summary>
        [Tooltip("Minimum vehicle speed to consider infringement.")]
        public float minVehicleSpeed;
        [Tooltip("The event to send when there is a infraction.")]
        [RequiredField]
        public FsmEvent sendInfractionEvent;
        [Tooltip("Time needed to confirm that snow is not being removed.")]
        public float confirmationTime;

        private IVehicleService _vehicleService;

        private IEnvironmentComponents _environmentComponents;

        private ISnowPlow _snowPlow;
        private bool _reportedAvailable;

        /// <summary>
        /// Set while a blade height above zero has been seen, so the drop to zero or below is
        /// timestamped once per contact rather than on every zero frame.
        /// </summary>
        private bool _saveAffectedHeight;
        /// <summary>
        /// Time.time of the last drop to zero; it stays 0 until the first drop, so until then the
        /// window is measured from the start of play.
        /// </summary>
        private float _possibleFalsePositiveTime;

        #region injection

        [Inject]
        public void PostInject(IVehicleService vehicleService, IDataBusService dataBusService, IEnvironmentComponents environmentComponents)
        {
            _vehicleService = vehicleService;
            _environmentComponents = environmentComponents;

            vehicleService.SubscribeVehicleReady(onServiceReady);

            _reportedAvailable = true;
        }

        private void onServiceReady()
        {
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
            // Returns without re-arming, so a report already sent stays consumed while either
            // dependency is missing.
            if (ObjectUtil.IsNull(_environmentComponents.DeformableSurfaceEnvironment) || ObjectUtil.IsNull(_snowPlow))
            {
                return;
            }

            if (!IsSnowy())
            {
                _reportedAvailable = true;
                return;
            }

            if (!HasEnoughSpeed())
            {
                _reportedAvailable = true;
                return;
            }

            // Runs only on snowy, fast-enough frames, so the blade timing state is updated only
            // then; a drop to zero while slow is timestamped on the next frame that gets this far.
            if (IsShovelLowerThanTheSnow())
            {
                _reportedAvailable = true;
                return;
            }

            ReportInfringement();


        }


        private bool HasEnoughSpeed()
        {
            return vehicleSpeed.Value > minVehicleSpeed;
        }

        private bool IsSnowy()
        {
            if (!_environmentComponents.DeformableSurfaceEnvironment.EnableDeformation)
            {
                return false;
            }

            return !_environmentComponents.DeformableSurfaceEnvironment.ThicknessSnowDefault.Equals(ThicknessSnowMode.Snow0);
        }

        /// <summary>
        /// Uses the higher AffectedHeight of the two blades. After it falls to zero the shovel
        /// still counts as in the snow for confirmationTime seconds, the time that confirms the
        /// snow is not being removed. Example: confirmationTime 2, height hits 0 at t=10; the
        /// shovel counts as out of the snow once t&gt;12.
        /// </summary>
        private bool IsShovelLowerThanTheSnow()
        {
            float HDif = _snowPlow.LeftBlade.AffectedHeight;
            if (_snowPlow.RightBlade.AffectedHeight > HDif)
            {
                HDif = _snowPlow.RightBlade.AffectedHeight;
            }

            // float.MaxValue makes the result true inside the window whatever the height, so the
            // shovel still counts as in the snow.
            float report = float.MaxValue;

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

            // Example: window passed, negligibleHDif 0.01, HDif 0.005 gives false and OnUpdate
            // reports; HDif 0.2 gives true and re-arms.
            return report > negligibleHDif;
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        #endregion

        #region Report          

        private void ReportInfringement()
        {
            // One event per run of passing frames; OnUpdate's failed checks set the flag again.
            if (_reportedAvailable)
            {
                Fsm.Event(eventTarget, sendInfractionEvent);
                _reportedAvailable = false;
            }
        }

        #endregion
    }
}
