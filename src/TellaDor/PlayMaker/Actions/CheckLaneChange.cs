/*
 * Tracks the main vehicle's turn signals through the data bus and sends sendInfractionEvent when
 * perception reports a lane change without the matching blinker. Bus callbacks set blinkerStatus
 * to Left or Right as soon as a blinker turns on. UpdateBlinkerStatus runs each frame after the
 * lane-change check and only returns the status to None once both blinkers have been off for more
 * than refreshTime seconds. Bus subscriptions are made when the vehicle becomes ready or on state
 * entry, guarded so they are not doubled, and removed on exit.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Perception;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using TellaDor.Services;

namespace TellaDor.PlayMaker.Actions{
    /// <summary>
    /// Gets feedback when the main vehicle changes lanes.
    /// </summary>
    [ActionCategory("Traffic Infractions")]
    [Tooltip("Gets feedback when exists a lane change")]
    public class CheckLaneChange : FsmStateAction {
        /// <summary>
        /// Initial marks a blinkerInitialStatus still to be resolved by CheckBlinkerCrossing; the
        /// live blinkerStatus field only takes None, Left and Right.
        /// </summary>
        public enum BlinkerStatus {
            /// <summary>
            /// The state was not started yet
            /// </summary>
            Initial,
            /// <summary>
            /// The state started and there aren't any blinkers light on
            /// </summary>
            None,
            /// <summary>
            /// The state started and the left blinker light is on
            /// </summary>
            Left,
            /// <summary>
            /// The state started and the right blinker light is on
            /// </summary>
            Right


        }

        /// <summary>
        /// Last blinker seen on, held for refreshTime after the lights go off, so a change made
        /// just after cancelling the signal still matches.
        /// </summary>
        BlinkerStatus blinkerStatus = BlinkerStatus.None;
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
        /// Blinker status when start crossing
        /// </summary>
        [Tooltip("Blinker status when start crossing")]
        public BlinkerStatus blinkerInitialStatus;

        /// <summary>
        /// Seconds both blinkers must stay off before blinkerStatus falls back to None.
        /// </summary>
        [Tooltip("Blinkers Status refresh time")]
        public float refreshTime = 3.5f;

        private bool startCrossing;
        private IDataBusService databus;
        private VehicleDynamics.IVehicleService vehicleService;
        private Perception.IVehiclePerceptionController vehiclePerception;
        private bool _activeLeftBlinkerLight, _activeRightBlinkerLight;
        /// <summary>
        /// Time.time of the last frame in which either blinker was on.
        /// </summary>
        private float _CurrentStatusTime = 0;
        /// <summary>
        /// Guards against double subscription, since both the vehicle-ready callback and OnEnter
        /// call SubscribeToBus.
        /// </summary>
        private bool isSubscribedToBus = false;


        [Inject]
        public void PostInject(VehicleDynamics.IVehicleService _vehicleService, IDataBusService dataBusService) {
            vehicleService = _vehicleService;
            vehicleService.SubscribeVehicleReady(onServiceReady);
            databus = dataBusService;
        }

        void onServiceReady() {
            this.vehiclePerception = vehicleService.MainVehicle.PerceptionController;
            SubscribeToBus();
        }

        public override void OnEnter() {
            base.OnEnter();
            // Re-subscribes on later entries, since OnExit removes the subscriptions.
            if (vehicleService.IsServiceReady) {
                SubscribeToBus();
            }
        }

        private void SubscribeToBus() {
            if (ObjectUtil.IsNotNull(databus) && !isSubscribedToBus) {
                databus.SubscribeOnChangeValue(DataBusKey.LeftBlinkerLights, UpdateLeftBlinkerStatus);
                databus.SubscribeOnChangeValue(DataBusKey.RightBlinkerLights, UpdateRightBlinkerStatus);
                this.isSubscribedToBus = true;
            }
        }

        private void UnsubscribeToBus() {
            if (ObjectUtil.IsNotNull(databus) && isSubscribedToBus) {
                databus.UnsubscribeOnChangeValue(DataBusKey.LeftBlinkerLights, UpdateLeftBlinkerStatus);
                databus.UnsubscribeOnChangeValue(DataBusKey.RightBlinkerLights, UpdateRightBlinkerStatus);
                this.isSubscribedToBus = false;
            }
        }

        public override void OnUpdate() {

            if (ObjectUtil.IsNull(vehiclePerception))
                return;

            // The lane change is judged before the timeout update, so it uses the status left by
            // the previous frame.
            CheckCorrectLaneChange();
            UpdateBlinkerStatus();

        }

        public override void OnExit() {
            base.OnExit();
            UnsubscribeToBus();
        }
        private void UpdateBlinkerStatus() {
            if (!this._activeLeftBlinkerLight && !this._activeRightBlinkerLight) {
                // Example: with refreshTime 3.5, the right blinker goes off at t=20. A lane change
                // at t=22 still sees Right, and from just after t=23.5 the status is None.
                if (Time.time - _CurrentStatusTime > refreshTime) {
                    this.blinkerStatus = BlinkerStatus.None;
                }
            }
            else
            {
                _CurrentStatusTime = Time.time;
            }
        }

        private void UpdateLeftBlinkerStatus(DataBusObject dataBusObject) {
            if (ObjectUtil.IsNotNull(dataBusObject)) {
                // The value is cast to bool, so the bus must carry a bool for this key. A
                // different Id leaves the stored flag as it was.
                this._activeLeftBlinkerLight = dataBusObject.Id.Equals(DataBusKey.LeftBlinkerLights) ? (bool)dataBusObject.Value : _activeLeftBlinkerLight;

                // Turning the blinker off leaves blinkerStatus unchanged; only the timeout in
                // UpdateBlinkerStatus clears it.
                if (this._activeLeftBlinkerLight)
                    this.blinkerStatus = BlinkerStatus.Left;

                    
            }
        }

        private void UpdateRightBlinkerStatus(DataBusObject dataBusObject) {
            if (ObjectUtil.IsNotNull(dataBusObject)) {
                // Same handling as the left callback, so whichever blinker turned on last decides
                // blinkerStatus.
                this._activeRightBlinkerLight = dataBusObject.Id.Equals(DataBusKey.RightBlinkerLights) ? (bool)dataBusObject.Value : _activeRightBlinkerLight;

                if (this._activeRightBlinkerLight)
                    this.blinkerStatus = BlinkerStatus.Right;

                   
            }
        }

        private void CheckStartCrossing() {
            if (vehiclePerception.startCrossing && !startCrossing) {
                this.startCrossing = true;
            }
        }

        private void CheckBlinkerCrossing() {

            // Resolves an Initial setting from the bus. The right blinker is read first, so with
            // both on the result is Right, and with neither readable or on the result is None.
            if (blinkerInitialStatus == BlinkerStatus.Initial) {
                DataBusObject dbObject;
                if (databus.TryRead(DataBusKey.RightBlinkerLights, out dbObject)) {
                    if ((bool)dbObject.Value) {
                        this.blinkerInitialStatus = BlinkerStatus.Right;
                        return;
                    }
                }
                if (databus.TryRead(DataBusKey.LeftBlinkerLights, out dbObject)) {
                    if ((bool)dbObject.Value) {
                        this.blinkerInitialStatus = BlinkerStatus.Left;
                        return;
                    }
                }
                this.blinkerInitialStatus = BlinkerStatus.None;
            }
        }

        private void CheckCorrectLaneChange() {
            if (vehiclePerception.changeToLeftLane) {
                // && binds before ||, and a None status already differs from Left, so this test is
                // true exactly when blinkerStatus is not Left. The event is sent on every frame
                // that perception flags the change, with no once-only gate.
                if (!_activeLeftBlinkerLight && this.blinkerStatus == BlinkerStatus.None || this.blinkerStatus != BlinkerStatus.Left) {
 
                    Fsm.Event(eventTarget, sendInfractionEvent);
                    // When the left check fires, the right check is skipped for this frame.
                    return;
               
                }
            }
            if (vehiclePerception.changeToRightLane) {
                // Likewise, this test is true exactly when blinkerStatus is not Right.
                if (!_activeRightBlinkerLight && this.blinkerStatus == BlinkerStatus.None || this.blinkerStatus != BlinkerStatus.Right) {
   
                    Fsm.Event(eventTarget, sendInfractionEvent);
               
                }
            }
        }
    }
}
