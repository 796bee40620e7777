/*
 * Watches the main vehicle's snowplow every frame and sends sendInfractionEvent when snow is being
 * cleared while the emergency and rotary lights are not both on. OnUpdate runs its checks in a
 * fixed order: snowy surface, speed above minVehicleSpeed, blade cutting into snow, then lights.
 * The first check that clears the situation re-arms reporting and stops. PostInject stores the
 * services and registers a vehicle-ready callback that fetches the snowplow, and until that runs
 * every update does nothing.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Perception;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Configuration;

namespace TellaDor.PlayMaker.Actions{
    /// <summary>
    /// Gets feedback when the main vehicle is removing snow unsafely.
    /// </summary>
    [ActionCategory("Snowplow Infractions")]
    [Tooltip("Gets feedback when snow is being removed without emergency lights")]
    public class CheckEmergencyLightsRemovingSnow : FsmStateAction {
        /// <summary>
        /// Where to send the event.
        /// </summary>
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        /// <summary>
        /// Vehicle speed.
        /// </summary>
        [Tooltip("Vehicle speed.")]
        public FsmFloat vehicleSpeed;

        /// <summary>
        /// Negligible Hdif.
        /// </summary>
        [Tooltip("Negligible Hdif.")]
        public float negligibleHDif;

        /// <summary>
        /// Minimum vehicle speed to consider infringement.
        /// </summary>
        [Tooltip("Minimum vehicle speed to consider infringement.")]
        public float minVehicleSpeed;

        /// <summary>
        /// The event to send when there is a infraction.
        /// </summary>
        [Tooltip("The event to send when there is a infraction.")]
        [RequiredField]
        public FsmEvent sendInfractionEvent;

        /// <summary>
        /// Time needed to confirm that snow is not being removed.
        /// </summary>
        [Tooltip("Time needed to confirm that snow is not being removed.")]
        public float confirmationTime;


        VehicleDynamics.IVehicleService _vehicleService;
        IEnvironmentComponents _environmentComponents;
        IVehicleLightsController _vehicleLightsController;

        ISnowPlow _snowPlow;

        /// <summary>
        /// _reportedAvailable lets the event fire once per continuous infraction, and any frame
        /// where a check clears sets it back to true. _saveAffectedHeight remembers that a blade
        /// was cutting snow on an earlier call. _possibleFalsePositiveTime holds the Time.time at
        /// which the cut height last fell back to zero or below.
        /// </summary>
        bool _reportedAvailable;
        bool _saveAffectedHeight;
        float _possibleFalsePositiveTime;


        [Inject]
        public void PostInject(VehicleDynamics.IVehicleService vehicleService, IDataBusService dataBusService,
            IEnvironmentComponents environmentComponents, IVehicleLightsController vehicleLightsController) {
            this._vehicleService = vehicleService;
            this._environmentComponents = environmentComponents;
            this._vehicleLightsController = vehicleLightsController;
            vehicleService.SubscribeVehicleReady(onServiceReady);
            _reportedAvailable = true;
        }


        void onServiceReady() {
            // Runs once the main vehicle exists; before that _snowPlow stays null and OnUpdate
            // returns at its first check.
            this._snowPlow = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISnowPlow>();
        }


        public override void OnEnter() {
            base.OnEnter();
        }

        public override void OnUpdate() {
            if (ObjectUtil.IsNull(_environmentComponents.DeformableSurfaceEnvironment) || ObjectUtil.IsNull(_snowPlow)) {
                return;
            }

            if (!IsSnowy()) {
                _reportedAvailable = true;
                return;
            }
            if (!HasEnoughSpeed()) {
                _reportedAvailable = true;
                return;
            }
            // IsShovelLowerThanTheSnow keeps timer state, and because the checks short-circuit it
            // is only called on frames that are snowy and fast enough, so a blade drop on other
            // frames is not recorded.
            if (!IsShovelLowerThanTheSnow()) {
                _reportedAvailable = true;
                return;
            }
            if (AreEmergencyLightsOn()) {
                _reportedAvailable = true;
                return;
            }

            ReportInfringement();
        }

        bool AreEmergencyLightsOn() {
            // Both the emergency and the rotary light must be on; either one off counts as lights
            // off.
            return (_vehicleLightsController.GetLightStatus(VehicleLightsController.LightID.Emergency) && _vehicleLightsController.GetLightStatus(VehicleLightsController.LightID.Rotary));
        }

        bool HasEnoughSpeed() {
            // Strictly greater, so at exactly minVehicleSpeed no infraction is considered.
            return vehicleSpeed.Value > minVehicleSpeed;
        }

        bool IsSnowy() {
            if (!_environmentComponents.DeformableSurfaceEnvironment.EnableDeformation) {
                return false;
            }
            // Snow counts as present only when surface deformation is enabled and the default
            // thickness mode is anything other than Snow0.
            return !_environmentComponents.DeformableSurfaceEnvironment.ThicknessSnowDefault.Equals(ThicknessSnowMode.Snow0);
        }


        bool IsShovelLowerThanTheSnow() {
            // The higher of the two blade cut heights is used, so one blade in snow is enough.
            float affectedHeight = _snowPlow.LeftBlade.AffectedHeight;
            if (_snowPlow.RightBlade.AffectedHeight > affectedHeight)
                affectedHeight = _snowPlow.RightBlade.AffectedHeight;

            float value = 0;
            if (affectedHeight > 0) {
                _saveAffectedHeight = true;
            }

            // A fall from a positive height to zero or below starts a quiet window, and the time
            // is taken only once per fall because the flag is cleared here.
            if (_saveAffectedHeight && affectedHeight <= 0) {
                _possibleFalsePositiveTime = Time.time;
                _saveAffectedHeight = false;
            }

            // For confirmationTime seconds after that fall, value stays 0, so with a non-negative
            // negligibleHDif the method returns false. Example: with confirmationTime 2, the
            // height drops to 0 at t=10 and rises to 0.3 at t=11; the result stays false until t
            // passes 12, and then 0.3 is compared with negligibleHDif. The stored time starts at
            // 0, so the first confirmationTime seconds of play also return false.
            if (Time.time - _possibleFalsePositiveTime > confirmationTime) {
                value = affectedHeight;
            }

            return value > negligibleHDif;
        }



        public override void OnExit() {
            base.OnExit();
        }

        private void ReportInfringement() {
            // Sends the event only on the first infraction frame after re-arming, then blocks
            // repeats until a check in OnUpdate clears.
            if (_reportedAvailable) {
                Fsm.Event(eventTarget, sendInfractionEvent);
                _reportedAvailable = false;
            }
        }
    }
}
