/*
 * Sends sendBridgeEvent whenever perception says the main vehicle is on a bridge, checked once on
 * entry and again on every update. The perception controller comes from the vehicle-ready callback
 * that PostInject registers.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Perception;
using UnityEngine;
using Zenject;

namespace TellaDor.PlayMaker.Actions{
    /// <summary>
    /// Gets feedback when the main vehicle is in a bridge.
    /// </summary>
    [ActionCategory("Traffic Infractions")]
    [Tooltip("Gets feedback when user vehicle is on the bridge.")]
    public class CheckOnABridge : FsmStateAction {

        /// <summary>
        /// Where to send the event.
        /// </summary>
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        /// <summary>
        /// The event to send when user vehicle is on the bridge.
        /// </summary>
        [Tooltip("The event to send when user vehicle is on the bridge.")]
        [RequiredField]
        public FsmEvent sendBridgeEvent;

        VehicleDynamics.IVehicleService _vehicleService;
        IVehiclePerceptionController _vehiclePerception;



        [Inject]
        public void PostInject(VehicleDynamics.IVehicleService vehicleService) {
            _vehicleService = vehicleService;
            _vehicleService.SubscribeVehicleReady(OnServiceReady);
        }

        void OnServiceReady() {
            _vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
        }

        public override void OnEnter() {
            base.OnEnter();
            // Checking on entry lets the event fire at once, without waiting for an update.
            if (IsOnABridge()) {
                Fsm.Event(eventTarget, sendBridgeEvent);
            }
            
        }

        public override void OnUpdate() {
            // There is no once-only gate, so the event is sent on each update while the vehicle
            // stays on the bridge.
            if (IsOnABridge()) {
                Fsm.Event(eventTarget, sendBridgeEvent);
            }

        }

        bool IsOnABridge() {
            // Reads _vehiclePerception without a null check, so the vehicle-ready callback must
            // have run before this state is entered.
            return _vehiclePerception.isOnABridge;
        }
    }
}
