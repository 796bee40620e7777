using System;
using TellaDor.Configuration;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// All the possible bus stop arguments
    /// </summary>
    public enum TBusStopEventType
    {
        /// <summary>
        /// OnStopEnter and OnStopExit bracket the ready and not-ready states.
        /// </summary>
        OnStopEnter,
        OnReady,
        OnNotReady,
        OnStopExit
    }

    /// <summary>
    /// Kinds of entity that can cross the road.
    /// </summary>
    public enum TCrossingEntityType
    {
        pedestrian,
        animal,
        bicycle,
        tornado,
        dog,
        horse,
        cow,
        pig
    }

    /// <summary>
    /// Difficulty levels used by the ByDifficulty spawn calls.
    /// </summary>
    public enum TDifficulty
    {
        Easy,
        Medium,
        Hard
    }

    /// <summary>
    /// Compass directions.
    /// </summary>
    public enum TDirection
    {
        NORTH,
        SOUTH,
        EAST,
        WEST
    }

    /// <summary>
    /// Vehicle kinds for SpawnVehicleByDistance and SpawnVehicleByTime.
    /// </summary>
    public enum TVehicleType
    {
        pedestrian,
        bicicle,
        bike,
        car,
        rigidtruck,
        bus,
        emergency
    }

    /// <summary>
    /// Scene service for traffic: bus stops, spawning of vehicles, incidents and crossing entities,
    /// and events about the user's lane.
    /// </summary>
    public interface ITrafficService : ISceneService
    {
        /// <summary>
        /// Called to initialize the bus stops
        /// </summary>
        event Action OnFillBusStops;

        /// <summary>
        /// Called to release the bus stops
        /// </summary>
        event Action OnReleaseBusStops;

        /// <summary>
        /// The active bus stop constructors call this method to notify that they can handle the users
        /// </summary>
		void RegisterBusStop(IBusStop _BusStop);

        /// <summary>
        /// When the user enters in a bus stop
        /// </summary>
        event Action OnBusStopEnter;

        /// <summary>
        /// When the user exits from a bus stop
        /// </summary>
        event Action OnBusStopExit;

        /// <summary>
        /// Send to the bus stops the signal of active
        /// </summary>
        void FillAllBusStops();

        /// <summary>
        /// Send to the bus stops the signal to return to unactive
        /// </summary>
        void ReleaseAllBusStops();

        /// <summary>
        /// Get the current bus stop
        /// </summary>
        /// <returns>The IBusStop interface of the current bus stop</returns>
        IBusStop GetCurrentBusStop();

        /// <summary>
        /// When the user enters or exits from a bus stop
        /// </summary>
        event BusStopEventHandler OnBusStopEvent;

        /// <summary>
        /// Called to connect back the specific bus stop event type 
        /// </summary>
        void BusStopReady();

        /// <summary>
        /// Next frame called after clear all the traffic
        /// </summary>
        event Action OnTrafficCleared;
        /// <summary>
        /// Raised after ClearCrossingEntities.
        /// </summary>
        event Action OnCrossingEntityCleared;

        /// <summary>
        /// Write-only access comes first, but both get and set are declared.
        /// </summary>
        bool TrafficIntensityLocked
        {
            set;
            get;
        }
        /// <summary>
        /// Changes are announced through OnTrafficIntensityChanged.
        /// </summary>
        float TrafficIntensity { get; set; }
        /// <summary>
        /// Clear all the entities except the user vehicle
        /// </summary>
        void ClearTraffic();
        void ClearCrossingEntities();
        /// <summary>
        /// Returns the speed of the lane the user is in.
        /// </summary>
        float GetUserLaneSpeed();
        event Action<TCrossingEntityType> OnCrossingEntitySpawned;
        event Action OnSpawnAccident;
        event Action OnSpawnBrokenCar;
        event Action<TVehicleType> OnVehicledSpawned;
        event Action<float> OnTrafficIntensityChanged;

        void SpawnAccidentByDifficulty(TDifficulty diff);
        void SpawnBrokenCarByDifficulty(TDifficulty diff);
        void SpawnAccidentByDistance(float distance);
        void SpawnBrokenCarByDistance(float distance);
        /// <summary>
        /// Both outputs are nullable, so callers must check for null when no pose is found at that
        /// distance.
        /// </summary>
        void GetPositionRelativeToUserVehicle(float distance, out Vector3? position, out Quaternion? rotation);
        /// <summary>
        /// By default spawns a car 10 units away.
        /// </summary>
        void SpawnVehicleByDistance(TVehicleType vType = TVehicleType.car, float distance = 10f);
        /// <summary>
        /// Returns whether the spawn took place; by default spawns a car at 5.
        /// </summary>
        bool SpawnVehicleByTime(TVehicleType vType = TVehicleType.car, float time = 5f);
        /// <summary>
        /// By default spawns a pedestrian 50 units away.
        /// </summary>
        void SpawnCrossingEntityByDistance(TCrossingEntityType cType = TCrossingEntityType.pedestrian, float distance = 50f);
        void SpawnCrossingEntityByDifficulty(TCrossingEntityType cType = TCrossingEntityType.pedestrian, TDifficulty diff = TDifficulty.Easy);
        void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, int laneindex);
        /// <summary>
        /// Same as the overload above, but also returns the spawned AI.
        /// </summary>
        void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, int laneindex, out TSTrafficAI entity);
        SMKTrafficSpawner TrafficSpawner { get; }

        VehicleFactory.ITrafficVehicleFactoryService FactoryService { get; set; }
        /// <summary>
        /// Returns the connector that links originLane to endLane.
        /// </summary>
        TSLaneConnector GetConnectorBetweenLanes(TSLaneInfo originLane, TSLaneInfo endLane);

        event Action<TSLaneInfo> OnUserLaneChange;
        event Action<TSPoints> PlacedInPriorityNode;
        event Action<TSPoints> StopWatched;
        event Action<TSPoints> StopCrossed;
        event Action<TSPoints> StopFinished;
        event Action<TSTrafficLight> TrafficLightWatched;
        event Action<TSTrafficLight> TrafficLightCrossed;
        event Action<TSTrafficLight> TrafficLightFinished;

        event Action<LaneInfo> NewNodeReached;
        event Action<LaneInfo> UpdatedLaneInfo;
        event Action<VehicleAroundEventsArg> VehicleBehind;
        /// <summary>
        /// Returns the lane info at the current point.
        /// </summary>
        LaneInfo CurrentLaneInfo();

        /// <summary>
        /// Places an existing AI vehicle on a lane rather than creating a new one.
        /// </summary>
        void SpawnTrafficEntity(TSTrafficAI vehicleAi, int laneindex);
    }
}
