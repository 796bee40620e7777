/*
 * Sends sendEvent on entering the state and on every frame while an emergency vehicle is behind
 * the user's vehicle within distance. OnEnter replaces a non-positive thresholdDistance with 200
 * and copies it into distance, which CheckLane then reads.
 */
using HutongGames.PlayMaker;
using Perception;
using TellaDor;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Traffic Infractions")]
    [Tooltip("Gets feedback when exists a emergency vehicle behind user vehicle at a distance")]
    public class HasEmergencyVehicle : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [Tooltip("The event to send.")]
        public FsmEvent sendEvent;

        [Tooltip("Distance from which the vehicle user must away from the lane")]
        [RequiredField]
        public float thresholdDistance;
 
        public FsmFloat distance;

        private IVehicleService vehicleService;
        private IVehiclePerceptionController vehiclePerception;

        #region injection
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
        #endregion

        #region callback method
        public override void OnEnter()
        {
            base.OnEnter();

            if (ObjectUtil.IsNull(thresholdDistance) || thresholdDistance <= 0f)
            {
                // The field itself is overwritten, so the default stays for later entries.
                // Example: 0 or -5 becomes 200.
                thresholdDistance = 200f;
            }

            // distance is overwritten on each entry, so a value set on it before entering is
            // replaced by thresholdDistance.
            distance.Value = thresholdDistance;
            CheckLane();
        }

        public override void OnUpdate()
        {
            CheckLane();
        }

        private void CheckLane()
        {            
            // Uses <=, so a vehicle exactly at distance counts as near. Example: distance 200, a
            // vehicle behind at 150 sends the event, one at 250 does not.
            if (ObjectUtil.IsNotNull(vehiclePerception) && vehiclePerception.HasEmergencyVehicleBehind && vehiclePerception.EmergencyVehicleDistance <= distance.Value)// emergency vehicle behind at a distance
            {
                Fsm.Event(eventTarget, sendEvent);
            }
        }
        #endregion
    }
}
