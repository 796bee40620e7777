using Perception.Stimulus;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Perception
{
    /// <summary>
    /// Performs the detection of collisions and whether a vehicle should
    /// brake or not.
    /// </summary>
    public interface IVehiclePerceptionController
    {
        /// <summary>
        /// True if perception is enabled, false otherwise.
        /// </summary>
        bool IsPerceptionEnabled { get; }
        /// <summary>
        /// True if the vehicle has its blind spot sensor active, false otherwise;
        /// </summary>
        bool IsBlindSpotSensorEnabled { get; set; }
        /// <summary>
        /// ///True if the entities are in Blind Spot, False otherwise.
        /// </summary>
        bool IsEntityInBlindSpot { get;}
        /// <summary>
        /// True if the entities are in Blind Spot on the Left, False otherwise.
        /// </summary>
        bool IsEntityInBlindSpotOnTheLeft { get; }
        /// <summary>
        /// True if the entities are in Blind Spot on the Right, False otherwise.
        /// </summary>
        bool IsEntityInBlindSpotOnTheRight { get; }
        /// <summary>
        /// True if the priority sensor is enabled, False otherwise.
        /// </summary>
        bool IsPrioritySensorEnabled { get; }
        /// <summary>
        /// True if has a Stop on this intersection, False otherwise.
        /// </summary>
        bool HasStop { get; }
        /// <summary>
        /// Returns the status for the Stop.
        /// </summary>
        PrioritySignalStimulus.IntersectionStatus CurrentStopStatus { get; }
        /// <summary>
        /// True if has a Traffic Light on this intersection, false otherwise.
        /// </summary>
        bool HasTrafficLight { get; }
        /// <summary>
        /// The color of the Traffic Light on this intersection.
        /// </summary>
        TSTrafficLight.LightType TrafficLightColor { get; }
        /// <summary>
        /// Returns the status for the Traffic Light.
        /// </summary>
        PrioritySignalStimulus.IntersectionStatus CurrentTrafficLightStatus { get; }
        /// <summary>
        /// True if the player has stop on the StopLine where route is reserved for him
        /// , False otherwise.
        /// </summary>
        bool HasSteppedOnReservedNode { get; }
        /// <summary>
        /// Read-only like the other state flags in this interface. Only IsBlindSpotSensorEnabled
        /// and IsParkingSensorEnabled have setters here. Parking sensor activation is also pushed
        /// as a bool through OnParkingSensorActivated.
        /// </summary>
        bool HasSteppedOnPedestrianCrossing { get;  }
        /// <summary>
        /// True if has an Emergency Vehicle behind. False otherwise.
        /// </summary>
        bool HasEmergencyVehicleBehind { get; }
        /// <summary>
        /// The distance of the emergency vehicle behind the player.
        /// </summary>
        float EmergencyVehicleDistance { get; }
        /// <summary>
        /// True if the road sensor is enabled, False otherwise.
        /// </summary>
        bool IsRoadSensorEnabled { get; }
        /// <summary>
        /// True if is on Correct Lane, false otherwise.
        /// </summary>
        bool IsInCorrectLane { get; }
        /// <summary>
        /// True if the Parking Sensor is enabled, false otherwise.
        /// </summary>
        bool IsParkingSensorEnabled { get; set; }
        /// <summary>
        /// Event to fire for activation of ParkingSensor
        /// </summary>
        event Action<bool> OnParkingSensorActivated;
        /// <summary>
        /// True if the Parking Sensor is activated, False otherwise.
        /// </summary>
        bool IsParkingSensorActivated { get; }
        /// <summary>
        /// True if has a Entity in the Parking Sensor, False otherwise.
        /// </summary>
        bool IsEntityInParkingSensor { get; }
        /// <summary>
        /// Distance to the closer entity on the Left side.
        /// </summary>
        float LeftDistanceDetectedInParkingSensor { get; }
        /// <summary>
        /// Distance to the ceroser entity on the Right side.
        /// </summary>
        float RightDistanceDetectedInParkingSensor { get; }
        /// <summary>
        /// Distance to the closer entity.
        /// </summary>
        float DistanceDetectedInParkingSensor { get; }
        /// <summary>
        /// Relative distance detected in parking sensor
        /// </summary>
        float RelativeDistanceDetectedInParkingSensor { get; }
        /// <summary>
        /// Comparers the proximity of the LEFT and RIGHT sides of the parking sensor.
        /// </summary>
        int ParkingSensorDistanceComparer { get; }
        /// <summary>
        /// True if can change to the Left Lane, False otherwise.
        /// </summary>
        bool changeToLeftLane { get; }
        /// <summary>
        /// True if can change to the Right Lane, False otherwise.
        /// </summary>
        bool changeToRightLane { get; }
        /// <summary>
        /// True if can start to cross a lane, False otherwise.
        /// </summary>
        bool startCrossing { get; }
        /// <summary>
        /// True if the Vehicle is Driving on Opposite Direction, False otherwise.
        /// </summary>
        bool IsDrivingInOppositeDirection { get; }

        /// <summary>
        /// True if is on a Bridge, False if not.
        /// </summary>
        bool isOnABridge { get; }

        /// <summary>
        /// True if there are entities in the entity Tags provided, False otherwise
        /// </summary>
        /// <param name="entityTag">The list with tags that will be searched</param>
        /// <param name="angle">The minimum and maximum angle</param>
        /// <param name="distanteFromRight">Max distance from Right</param>
        /// <param name="distanceFromLeft">Max distance from Left</param>
        /// <returns></returns>
        bool HasEntitiesOfTypesAround(List<Tags> entityTag, Vector2 angle, float distanteFromRight, float distanceFromLeft);

        /// <summary>
        /// True if has Expansion Joint, False otherwise
        /// </summary>
        bool HasExpansionJointEntities { get; }

        /// <summary>
        /// True if has PowerLine and should be in the Driving Lane, False otherwise.
        /// </summary>
        bool HasPowerLineEntities { get; }

        /// <summary>
        /// Event that is triggered when vehicle enters in StopTrigger From Right Angle
        /// </summary>
        event Action OnStopTriggerEnterFromRightAngle;

        /// <summary>
        /// Event that is triggered when Players Exits from StopTrigger.
        /// </summary>
        event Action OnStopTriggerExit;

        /// <summary>
        /// True while the vehicle is in a stop trigger it entered from the right angle.
        /// </summary>
        bool IsInStopTrigger { get; }
    }
}
