/*
 * Sends sendInfractionEvent when the main vehicle's perception reports expansion joint entities
 * while the snowplow blade is lowered and not in floating mode. OnUpdate skips frames until the
 * snowplow and the deformable surface environment exist. It re-arms reporting when the plow floats
 * or is raised, and otherwise hands off to CheckInfraction. Both the perception controller and the
 * snowplow are fetched in the vehicle-ready callback registered by PostInject.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Perception;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;

namespace TellaDor.PlayMaker.Actions{
    /// <summary>
    /// Gets feedback when the main vehicle is hitting the expansion joints with the shovel down
    /// </summary>
    [ActionCategory("Snowplow Infractions")]
    [Tooltip("Gets feedback when hitting the expansion joints ")]
    public class CheckExpansionJoints : FsmStateAction {
        /// <summary>
        /// Where to send the event.
        /// </summary>
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        /// <summary>
        /// The event to send when there is a infraction.
        /// </summary>
        [Tooltip("The event to send when there is a infraction.")]
        [RequiredField]
        public FsmEvent sendInfractionEvent;

        /// <summary>
        /// Negligible shovel height
        /// </summary>
        [Tooltip("Negligible shovel height")]
        public float negligibleShovelHeight;



        VehicleDynamics.IVehicleService _vehicleService;
        Perception.IVehiclePerceptionController _vehiclePerception;
        IEnvironmentComponents _environmentComponents;

        ISnowPlow _snowPlow;

        /// <summary>
        /// Limits the event to one per stretch of joint contact. It is re-armed by floating mode,
        /// by a raised blade, or by a frame with no joints perceived.
        /// </summary>
        bool _reportedAvailable;


        [Inject]
        public void PostInject(VehicleDynamics.IVehicleService vehicleService, IEnvironmentComponents environmentComponents) {
            this._vehicleService = vehicleService;
            this._environmentComponents = environmentComponents;
            _vehicleService.SubscribeVehicleReady(onServiceReady);
            _reportedAvailable = true;
        }


        void onServiceReady() {
            // Perception is assigned in the same callback as _snowPlow, so passing the _snowPlow
            // null check in OnUpdate means this field has been set too.
            this._vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
            this._snowPlow = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISnowPlow>();
        }


        public override void OnEnter() {
            base.OnEnter();
        }

        public override void OnUpdate() {

            if (ObjectUtil.IsNull(_environmentComponents.DeformableSurfaceEnvironment) || ObjectUtil.IsNull(_snowPlow))
                return;

            // Floating mode is checked first, so a floating blade never counts, whatever its lift.
            if (HasFloatingMode()) {
                _reportedAvailable = true;
                return;
            }
            if (!IsShovelDown()) {
                _reportedAvailable = true;
                return;
            }

            CheckInfraction();

        }


        bool HasFloatingMode() {
            return _snowPlow.IsInFloatingMode;
        }
        bool IsShovelDown() {
            float affectedHeight = _snowPlow.Lift;
            // Down means Lift strictly below negligibleShovelHeight; a lift equal to it counts as
            // raised.
            return affectedHeight < negligibleShovelHeight;
        }


        public override void OnExit() {
            base.OnExit();
        }

        void CheckInfraction() {
            // While joints stay in view, the event is sent only on the first frame. Once none are
            // perceived, the next joint triggers it again.
            if (_vehiclePerception.HasExpansionJointEntities) {
                if (_reportedAvailable) {
                    Fsm.Event(eventTarget, sendInfractionEvent);
                    _reportedAvailable = false;
                }
            }
            else {
                _reportedAvailable = true;
            }
        }
    }
}
