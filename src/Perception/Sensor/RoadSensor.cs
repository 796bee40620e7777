using Perception.Stimulus;
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;

namespace Perception.Sensor
{
    /// <summary>
    /// Reads the road stimulus: whether the lane is one the user vehicle is allowed in, whether the
    /// vehicle drives against the lane, a change to the lane on its left or right (a lane reached
    /// from the previous one by no connector), a crossing in progress and a bridge, as of its last
    /// update.
    /// </summary>
    [Serializable]
    public class RoadSensor : SensorBase
    {
        private IVehicleService vehicleService;
        private ITrafficService trafficService;
        private IEnumerable<RoadStimulus> roads;

        [HideInInspector]
        public bool correctLane = true;
        [HideInInspector]
        public bool isDrivingInOppositeDirection;
        [HideInInspector]
        public bool changeToLeftLane;
        [HideInInspector]
        public bool changeToRightLane;
        [HideInInspector]
        public bool startCrossing;
        [HideInInspector]
        public bool isBridge;

        /// <summary>
        /// Keeps the enumerable itself, so each update reads the current road stimulus.
        /// </summary>
        public void Init(IVehicleService vehicleService, ITrafficService trafficService, IEnumerable<RoadStimulus> roads)
        {
            this.vehicleService = vehicleService;
            this.trafficService = trafficService;
            this.roads = roads;
        }

        public override void Update()
        {
            if (!enabled)
            {
                return;
            }

            RoadStimulus road = roads.FirstOrDefault();
            if (ObjectUtil.IsNull(road) || !vehicleService.IsServiceReady)
            {
                return;
            }

            LaneInfo current = road.currentLaneInfo;
            LaneInfo last = road.lastLaneInfo;

            correctLane = IsAllowed(current);
            isDrivingInOppositeDirection = Vector3.Dot(vehicleService.MainVehicle.Dynamics.VehicleTransform.Forward, current.LaneDirection) < 0f;
            startCrossing = road.startCrossing;
            isBridge = road.isBridge;

            // The previous lane is kept until the stimulus catches up, so the change is reported
            // for as long as the two differ.
            bool sideChange = last.Lane != current.Lane && ObjectUtil.IsNull(trafficService.GetConnectorBetweenLanes(last.Lane, current.Lane));
            float side = sideChange ? Vector3.Cross(last.LaneDirection, LanePosition(current) - LanePosition(last)).y : 0f;
            changeToRightLane = side > 0f;
            changeToLeftLane = side < 0f;
        }

        /// <summary>
        /// Allowed when the lane admits one of the vehicle's lane types; a vehicle with no such
        /// list is allowed in every lane.
        /// </summary>
        private bool IsAllowed(LaneInfo lane)
        {
            var allowedLanes = vehicleService.StaticInfo.VehicleAllowedLanes;
            if (ObjectUtil.IsNull(allowedLanes) || ObjectUtil.IsNull(lane.AllowedVehicleTypes))
            {
                return true;
            }
            return lane.AllowedVehicleTypes.Intersect(allowedLanes.allowedLanes).Any();
        }

        private static Vector3 LanePosition(LaneInfo lane)
        {
            return lane.Lane.conectorA;
        }

        public override void FinalizeInScene()
        {
        }
    }
}
