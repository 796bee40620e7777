/*
 * Flags a snowplow that moves on ground without snow while its shovel is lowered or its blades are
 * turned. PostInject stores the services and subscribes to vehicle readiness, which fetches the
 * ISnowPlow; OnUpdate idles until the plow and the deformable surface exist. Each frame it checks,
 * in order, no snow, enough speed, then shovel position; any failed check re-arms
 * _reportedAvailable, and ReportInfringement sends the event once and clears it.
 */
using HutongGames.PlayMaker;
using Perception;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
    [Tooltip("Gets feedback when there is no snow and the shovel is down")]
    [ActionCategory("Snowplow Infractions")]
    public class CheckShovelWithoutSnow : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;
        [Tooltip("Vehicle speed.")]
        public FsmFloat vehicleSpeed;
        /// <summary>
        /// A fraction: with 0.05 the shovel counts as up once LiftPercentage is at least 0.95.
        /// </summary>
        [Tooltip("Negligible percentage of blade height [0-1].")]
        public float negligibleShovelHeight;
        /// <summary>
        /// Both blades' TurnFromMinimum must be at or below this for the shovel to count as placed.
        /// </summary>
        [Tooltip("Negligible turning degrees.")]
        public float negligibleTurningDegrees;
        [Tooltip("Minimum vehicle speed to consider infringement.")]
        public float minVehicleSpeed;
        [Tooltip("The event to send when there is a infraction.")]
        [RequiredField]
        public FsmEvent sendInfractionEvent;

        private IVehiclePerceptionController _vehiclePerception;

        private IVehicleService _vehicleService;

        private IEnvironmentComponents _environmentComponents;

        private ISnowPlow _snowPlow;
        private bool _reportedAvailable;

        #region injection

        [Inject]
        public void PostInject(IVehicleService vehicleService, IEnvironmentComponents environmentComponents)
        {
            _vehicleService = vehicleService;
            _environmentComponents = environmentComponents;

            vehicleService.SubscribeVehicleReady(onServiceReady);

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

            // IsSnowy is false when deformation is disabled, so such ground is treated as free of
            // snow and the checks go on.
            if (IsSnowy())
            {
                _reportedAvailable = true;
                return;
            }

            if (!HasEnoughSpeed())
            {
                _reportedAvailable = true;
                return;
            }

            // Only a shovel that is both lifted and has both blades near their minimum turn is
            // accepted; failing either reaches the report.
            if (IsShovelUp() && IsShovelPlaced())
            {
                _reportedAvailable = true;
                return;
            }

            ReportInfringement();
        }

        private bool IsShovelPlaced()
        {
            float leftTurnning = _snowPlow.LeftBlade.TurnFromMinimum;
            float rightTurnning = _snowPlow.RightBlade.TurnFromMinimum;

            // Example: limit 2, left 1.5, right 3 gives false, so the shovel is not placed.
            return leftTurnning <= negligibleTurningDegrees && rightTurnning <= negligibleTurningDegrees;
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

        private bool IsShovelUp()
        {
            // Uses >=, so a lift exactly at the threshold counts as up.
            return _snowPlow.LiftPercentage >= (1.0f - negligibleShovelHeight);
        }

        public override void OnExit()
        {
            base.OnExit();
        }


        #endregion

        #region Report
        private void ReportInfringement()
        {
            // Sends once, until a failed check in OnUpdate sets the flag again.
            if (_reportedAvailable)
            {
                Fsm.Event(eventTarget, sendInfractionEvent);
                _reportedAvailable = false;
            }
        }

        #endregion
    }
}
