/*
 * Implements ITrafficService without doing any traffic work: it reports itself ready at once and
 * hands back fixed values or stored settings. InitializeInScene is its only active step; it raises
 * OnServiceReady synchronously to whoever has already subscribed. Many methods and event accessors
 * throw NotSupportedException, so a caller must avoid them and not just ignore their result. The
 * field-like events accept handlers, but nothing in this class ever raises them. TrafficIntensity
 * and TrafficIntensityLocked are plain auto-properties, so reading them back returns exactly what
 * was last written.
 */
using System;
using TellaDor.Services;
using TellaDor;

public class FakeTrafficService : ITrafficService
{
	public FakeTrafficService() {
	}

	#region implement Service
	public string ServiceName {
		get {
			return "FakeTrafficService";
		}
	}

	public bool IsServiceReady {
		get {
			return true;
		}
	}

	/// <summary>
	/// Field-like event that InitializeInScene raises; handlers added after that call are never
	/// invoked, so late callers should read IsServiceReady instead.
	/// </summary>
	public event TellaDor.Services.ServiceReady OnServiceReady;

	/// <summary>
	/// Adding or removing a handler throws NotSupportedException. Because IsServiceReady returns
	/// true unconditionally, a caller can skip this subscription.
	/// </summary>
	public event TellaDor.Services.ServiceInitializationFailed OnServiceFailed {
		add {
			throw new NotSupportedException ();
		}
		remove {
			throw new NotSupportedException ();
		}
	}
	#endregion

	#region implement SceneService
	/// <summary>
	/// The configuration is ignored. The null check is needed because invoking a delegate with no
	/// subscribers would throw NullReferenceException.
	/// </summary>
	public void InitializeInScene(IExerciseConfiguration exerciseConfiguration) {
		if (OnServiceReady != null) {
			OnServiceReady (this);
		}
	}

	public void OnExerciseEndInScene() {

	}

	public void FinalizeInScene() {
	}
	#endregion

	#region event
	/// <summary>
	/// Subscribing throws rather than being silently ignored, so code that hooks bus stop events
	/// fails at subscription time.
	/// </summary>
	public event Action OnFillBusStops {
		add {
			throw new NotSupportedException();
		}
		remove {
			throw new NotSupportedException();
		}
	}

	public event Action OnReleaseBusStops {
		add {
			throw new NotSupportedException();
		}
		remove {
			throw new NotSupportedException();
		}
	}
	#endregion

	#region actions
	/// <summary>
	/// Every bus stop action in this region throws, so bus stops are never tracked.
	/// </summary>
	public void RegisterBusStop(IBusStop _BusStop) {
		throw new NotSupportedException();
	}
	#endregion

	#region event
	public event Action OnBusStopEnter {
		add {
			throw new NotSupportedException();
		}
		remove {
			throw new NotSupportedException();
		}
	}

	public event Action OnBusStopExit {
		add {
			throw new NotSupportedException();
		}
		remove {
			throw new NotSupportedException();
		}
	}
	#endregion

	#region actions
	public void FillAllBusStops() {
		throw new NotSupportedException();
	}

	public void ReleaseAllBusStops() {
		throw new NotSupportedException();
	}

	public IBusStop GetCurrentBusStop() {
		throw new NotSupportedException();
	}
	#endregion

	#region event
	/// <summary>
	/// Unlike the other explicit events here, both accessors are empty, so subscribing succeeds but
	/// the handler is discarded and never called.
	/// </summary>
	public event BusStopEventHandler OnBusStopEvent {
		add {
		}
		remove {
		}
	}
	#endregion

	#region actions
	public void BusStopReady() {
		throw new NotSupportedException();
	}
	#endregion

	#region event
	public event Action OnTrafficCleared {
		add {
			throw new NotSupportedException();
		}
		remove {
			throw new NotSupportedException();
		}
	}

	public event Action OnCrossingEntityCleared {
		add {
			throw new NotSupportedException();
		}
		remove {
			throw new NotSupportedException();
		}
	}
	#endregion

	#region properties
	/// <summary>
	/// Setting either property only stores the value, with no side effect. SetTrafficIntensity
	/// throws, but assigning TrafficIntensity directly works.
	/// </summary>
	public bool TrafficIntensityLocked { get; set; }

	public float TrafficIntensity { get; set; }
	#endregion

	#region actions
	public void SetTrafficIntensity(float intensity) {
		throw new NotSupportedException();
	}

	public void ClearTraffic() {
		throw new NotSupportedException();
	}

	public void ClearCrossingEntities() {
		throw new NotSupportedException();
	}

	/// <summary>
	/// Returns 0 whatever the lane or vehicle state.
	/// </summary>
	public float GetUserLaneSpeed() {
		return 0f;
	}
	#endregion

	#region event
	/// <summary>
	/// These events keep their handlers but are never raised from this class.
	/// </summary>
	public event Action<TCrossingEntityType> OnCrossingEntitySpawned;

	public event Action OnSpawnAccident;

	public event Action OnSpawnBrokenCar;

	public event Action<TVehicleType> OnVehicledSpawned;

	public event Action<float> OnTrafficIntensityChanged;

	public event Action<TSLaneInfo> OnUserLaneChange;

	public event Action<TSLaneInfo, int> OnUserStopSpot;

	public event Action<TSLaneInfo, int> OnUserStopNextNodeEnter;

	public event Action<TSTrafficLight, int> OnUserTrafficLightEnter;

	public event Action<TSTrafficLight, int> OnUSerTrafficLightNextNodeEnter;

	public event Action<TSLaneInfo, int> OnReservedNodeStep;

	public event Action<TSLaneInfo, int> OnUserYieldSpot;

	public event Action<TSLaneInfo, int> OnUserYieldNextNodeEnter;

	public event Action<TSPoints> PlacedInPriorityNode;

	public event Action<TSPoints> StopWatched;

	public event Action<TSPoints> StopCrossed;

	public event Action<TSPoints> StopFinished;

	public event Action<TSTrafficLight> TrafficLightWatched;

	public event Action<TSTrafficLight> TrafficLightCrossed;

	public event Action<TSTrafficLight> TrafficLightFinished;

	public event Action<LaneInfo> NewNodeReached;

	public event Action<VehicleAroundEventsArg> VehicleBehind;
	#endregion

	#region actions
	public void SpawnTrafficEntity(TSTrafficAI vehicleAi, int laneindex) {
		throw new NotSupportedException();
	}
	#endregion

	#region event
	public event Action<LaneInfo> UpdatedLaneInfo;
	#endregion

	#region actions
	public void SpawnAccidentByDistance(float distance) {
		throw new NotSupportedException();
	}

	public void SpawnBrokenCarByDistance(float distance) {
		throw new NotSupportedException();
	}

	public void SpawnAccidentByDifficulty(TDifficulty diff) {
		throw new NotSupportedException();
	}

	public void SpawnBrokenCarByDifficulty(TDifficulty diff) {
		throw new NotSupportedException();
	}

	/// <summary>
	/// Throws before either out value is assigned, so no position or rotation ever reaches the
	/// caller.
	/// </summary>
	public void GetPositionRelativeToUserVehicle(float distance, out System.Nullable<UnityEngine.Vector3> position, out System.Nullable<UnityEngine.Quaternion> rotation) {
		throw new NotSupportedException();
	}

	/// <summary>
	/// When arguments are omitted, the defaults (car, 50) apply, but the call throws either way.
	/// </summary>
	public void SpawnVehicleByDistance(TVehicleType vType = TVehicleType.car, float distance = 50f) {
		throw new NotSupportedException();
	}

	public void SpawnCrossingEntityByDistance(TCrossingEntityType cType = TCrossingEntityType.pedestrian, float distance = 50f) {
		throw new NotSupportedException();
	}

	public void SpawnCrossingEntityByDifficulty(TCrossingEntityType cType = TCrossingEntityType.pedestrian, TDifficulty diff = TDifficulty.Easy) {
		throw new NotSupportedException();
	}

	public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, int laneindex) {
		throw new NotSupportedException();
	}

	public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, int laneindex, out TSTrafficAI entity) {
		throw new NotSupportedException();
	}
	#endregion

	#region properties
	/// <summary>
	/// The setter is private and is never called in this class, so this always reads null.
	/// </summary>
	public SMKTrafficSpawner TrafficSpawner { get; private set; }

	public VehicleFactory.ITrafficVehicleFactoryService FactoryService { get; set; }
	#endregion

	#region actions
	public bool SpawnVehicleByTime(TVehicleType vType = TVehicleType.car, float time = 5f) {
		throw new NotSupportedException();
	}

	/// <summary>
	/// Returns null for any pair of lanes without looking at them.
	/// </summary>
	public TSLaneConnector GetConnectorBetweenLanes(TSLaneInfo originLane, TSLaneInfo endLane) {
		return null;
	}

	public LaneInfo CurrentLaneInfo() {
		throw new NotSupportedException();
	}
	#endregion
}
