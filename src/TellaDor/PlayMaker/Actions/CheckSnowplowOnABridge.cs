/*
 * Flags snow thrown off a bridge: while the snowplow is on the outer lane of a bridge with its
 * blades in the snow, it adds the right blade's throwing distance to the distance reported by the
 * traffic service's PlayerFinder and compares the sum with distanceToBridgeEdge. OnUpdate gates
 * the check in order on bridge, outer lane, available dependencies, snow and blade contact; off
 * the bridge it sends sendBridgeEvent instead. GetLeftBladeSnowBow must run before
 * CheckPourSnowDown each frame because it fills _RightSnowDisplacement, which the comparison
 * reads. _reportedAvailable limits the infraction to one event per episode.
 */
using HutongGames.PlayMaker;
using Perception;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;


namespace TellaDor.PlayMaker.Actions
{
    [Tooltip("Gets feedback when snowplow is on the outer lane of the bridge.")]
    [ActionCategory("Traffic Infractions")]
    public class CheckSnowplowOnABridge : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;
        [Tooltip("The event to send when there is a infraction.")]
        [RequiredField]
        public FsmEvent sendInfractionEvent;
        [Tooltip("The event to send when snowplow is not on the bridge.")]
        [RequiredField]
        public FsmEvent sendBridgeEvent;
        [Tooltip("Negligible Hdif.")]
        public float negligibleHDif;
        [Tooltip("Distance from the center of the lane to the edge of the bridge.")]
        public float distanceToBridgeEdge;
        [Tooltip("Time needed to confirm that snow is not being removed.")]
        public float confirmationTime;

        private IVehicleService _vehicleService;
        private IVehiclePerceptionController _vehiclePerception;
        private ITrafficService _trafficService;
        private IEnvironmentComponents _environmentComponents;

        private ISnowPlow _snowPlow;
        /// <summary>
        /// Defaults to false, so nothing is reported until a frame that fails a check, such as one
        /// off the bridge, arms it.
        /// </summary>
        private bool _reportedAvailable;
        /// <summary>
        /// Written by GetLeftBladeSnowBow on each passing frame and read right after by
        /// CheckPourSnowDown.
        /// </summary>
        private float _RightSnowDisplacement;

        private bool _saveAffectedHeight;
        private float _possibleFalsePositiveTime;

        #region injection

        [Inject]
        public void PostInject(IVehicleService vehicleService, ITrafficService trafficService, IEnvironmentComponents environmentComponents)
        {
            _vehicleService = vehicleService;
            _trafficService = trafficService;
            _environmentComponents = environmentComponents;

            _vehicleService.SubscribeVehicleReady(onServiceReady);
        }

        private void onServiceReady()
        {
            _vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
            _snowPlow = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISnowPlow>();
        }

        #endregion injection

        #region Override
        public override void OnUpdate()
        {
            // Off the bridge this sends sendBridgeEvent and returns, so the lane and snow
            // checks do not run this frame.
            if (!IsOnABridge())
            {
                _reportedAvailable = true;
                // This event has no _reportedAvailable guard, so it is sent on every frame off the
                // bridge.
                Fsm.Event(eventTarget, sendBridgeEvent);
                return;
            }

            if (!IsOnTheOuterlaneOfTheBridge())
            {
                _reportedAvailable = true;
                return;
            }

            if (ObjectUtil.IsNull(_environmentComponents.DeformableSurfaceEnvironment) || ObjectUtil.IsNull(_snowPlow))
            {
                return;
            }

            if (!IsSnowy())
            {
                _reportedAvailable = true;
                return;
            }

            if (!IsShovelLowerThanTheSnow())
            {
                _reportedAvailable = true;
                return;
            }

            GetLeftBladeSnowBow();
            CheckPourSnowDown();

        }

        private bool IsOnTheOuterlaneOfTheBridge()
        {

            LaneInfo LI = _trafficService.CurrentLaneInfo();
            if (ObjectUtil.IsNotNull(LI))
            {
                // A lane with no lane linked on its right (-1) is taken as the outer lane; missing
                // lane info counts as not outer.
                if (LI.Lane.laneLinkRight == -1)
                    return true;
            }
            return false;
        }

        private void CheckPourSnowDown()
        {
            if (ObjectUtil.IsNull((_trafficService as TrafficService).PlayerFinder))
                return;

            // Example: throw 3, current distance 1.5, edge 4 gives 4.5 >= 4, an infraction; a sum
            // below 4 re-arms instead.
            if (_RightSnowDisplacement + (_trafficService as TrafficService).PlayerFinder.CurrentDistanceToPoint >= distanceToBridgeEdge)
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

        private void GetLeftBladeSnowBow()
        {
            _RightSnowDisplacement = _snowPlow.RightBlade.ThrowingDistance;
        }

        private bool IsOnABridge()
        {
            return _vehiclePerception.isOnABridge;
        }

        private bool IsSnowy()
        {
            if (!_environmentComponents.DeformableSurfaceEnvironment.EnableDeformation)
            {
                return false;
            }

            return !_environmentComponents.DeformableSurfaceEnvironment.ThicknessSnowDefault.Equals(ThicknessSnowMode.Snow0);
        }

        private bool IsShovelLowerThanTheSnow()
        {
            float HDif = _snowPlow.LeftBlade.AffectedHeight;
            if (_snowPlow.RightBlade.AffectedHeight > HDif)
            {
                HDif = _snowPlow.RightBlade.AffectedHeight;
            }

            // Starting at 0 makes the result false inside the window, the opposite of the
            // snow-with-shovel check, so a blade just back in contact does not count yet. Example:
            // confirmationTime 2, height drops to 0 at t=10 and rises at t=11; the blade counts as
            // in the snow only from t>12.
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

            // Before any drop the timestamp is 0, so the first confirmationTime seconds of play
            // also return false.
            if (Time.time - _possibleFalsePositiveTime > confirmationTime)
            {
                report = HDif;
            }

            return report > negligibleHDif;
        }

        #endregion
    }
}
