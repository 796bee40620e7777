/*
 * Watches the main vehicle's salt spreader every frame and sends sendInfractionEvent when salt is
 * spread above minVehicleSpeed without both the emergency and rotary lights on. OnUpdate checks
 * spreading, then speed, then lights. The first check that clears the situation re-arms reporting
 * and returns, so the event fires once per continuous infraction. The snowplow is fetched in the
 * vehicle-ready callback registered by PostInject, and updates do nothing until both it and the
 * deformable surface environment exist.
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
    /// Gets feedback when the main vehicle is spreading salt unsafely.
    /// </summary>
    [ActionCategory("Snowplow Infractions")]
    [Tooltip("Gets feedback when salt is being spread without emergency lights")]
    public class CheckEmergencyLightsSpreadingSalt : FsmStateAction {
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


        VehicleDynamics.IVehicleService _vehicleService;
        IEnvironmentComponents _environmentComponents;
        IVehicleLightsController _vehicleLightsController;

        ISnowPlow _snowPlow;

        /// <summary>
        /// True means the next infraction frame may send the event. It is set true at injection and
        /// whenever any check clears, and set false right after sending.
        /// </summary>
        bool _reportedAvailable;


        [Inject]
        public void PostInject(VehicleDynamics.IVehicleService vehicleService, IEnvironmentComponents environmentComponents, IVehicleLightsController vehicleLightsController) {
            this._vehicleService = vehicleService;
            this._environmentComponents = environmentComponents;
            this._vehicleLightsController = vehicleLightsController;
            vehicleService.SubscribeVehicleReady(onServiceReady);
            _reportedAvailable = true;
        }


        void onServiceReady() {
            // Until this runs, _snowPlow is null, which keeps OnUpdate at its early return.
            this._snowPlow = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISnowPlow>();
        }


        public override void OnEnter() {
            base.OnEnter();

        }

        public override void OnUpdate() {
            // The deformable surface environment is required here even though the salt check
            // itself only reads the spreader.
            if (ObjectUtil.IsNull(_environmentComponents.DeformableSurfaceEnvironment) || ObjectUtil.IsNull(_snowPlow))
                return;

            if (!IsSpreadingSalt()) {
                _reportedAvailable = true;
                return;
            }
            if (!HasEnoughSpeed()) {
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
            // Either light off counts as not on.
            return (_vehicleLightsController.GetLightStatus(VehicleLightsController.LightID.Emergency) && _vehicleLightsController.GetLightStatus(VehicleLightsController.LightID.Rotary));
        }

        bool HasEnoughSpeed() {
            return vehicleSpeed.Value > minVehicleSpeed;
        }

        bool IsSpreadingSalt() {
            // Spreading needs the spreader switched on and a rate above zero; a spreader that is
            // on with rate 0 is not spreading.
            return _snowPlow.SaltSpreader.IsOn && _snowPlow.SaltSpreader.SpreadRate > 0f;
        }

        private void ReportInfringement() {
            // Example: the lights go off while spreading at speed. The first frame sends the
            // event, and later frames send nothing until spreading stops, speed drops or both
            // lights come back on.
            if (_reportedAvailable) {
                Fsm.Event(eventTarget, sendInfractionEvent);
                _reportedAvailable = false;
            }
        }
    }
}
