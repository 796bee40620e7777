using System;
using System.Collections.Generic;
using VehicleDynamics;
using Zenject;
using TellaDor.SimulatorModes;
using UnityEngine;
using VehicleFactory;

namespace TellaDor.Services
{
    public class DebugTrafficService : MonoBehaviour, ITrafficService
    {
        private struct TargetTransform
        {
            public Vector3 position;
            public Quaternion rotation;
            public int laneIndex;
            public int pointIndex;

            public TargetTransform(Vector3 position, Quaternion rotation, int laneIndex = -1, int pointIndex = -1)
            {
                this.position = position;
                this.rotation = rotation;
                this.laneIndex = laneIndex;
                this.pointIndex = pointIndex;
            }
        }

        #region ISERVICE_STUFF

        public string ServiceName
        {
            get { return "ITrafficService"; }
        }

        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void SpawnTrafficEntity(TSTrafficAI vehicleAi, int laneindex)
        {
            throw new System.NotImplementedException();
        }

        #endregion

        #region INJECTION

        [Inject] private IVehicleService _vehicleService;
        [Inject] private ISceneryService _sceneryService;
        [Inject] private DebugTrafficService.ColliderFactory _encapsuleColliderFactory;
        [Inject] private DebugTrafficService.PlayerFinderFactory _playerFinderFactory;
        [Inject] private ISpawnService _spawnService;
        [Inject] private ITrafficVehicleFactoryService _trafficVehicleFactoryService;
        [Inject] private IContextService _contextService;
        [Inject] private DiContainer _container;
        [Inject] private ISimulatorModes simMode;
        [Inject] private IInputService _inputService;

        [Inject]
        private void Inject()
        {
            _vehicleService.SubscribeVehicleReady(OnVehicleReady);
            _vehicleService.OnCompletedSpawn += OnCompletedVehicleSpawned;
        }

        private void OnDestroy()
        {
            _vehicleService.OnCompletedSpawn -= OnCompletedVehicleSpawned;
            if (_playerFinder != null)
            {
                _playerFinder.LaneChanged -= OnPointChanged;
            }

            if (_playerReservePoints != null)
            {
                _playerReservePoints.StopConnectorFound -= OnStopConnectorFound;
                _playerReservePoints.TrafficLightFound -= OnTrafficLightFound;
            }
        }

        #endregion

        #region ITRAFFICSERVICE_STUFF

        public SMKTrafficSpawner TrafficSpawner => _trafficSpawner;
        public VehicleFactory.ITrafficVehicleFactoryService FactoryService { get; set; }

        public SMKTrafficPlayerFinder PlayerFinder
        {
            get { return _playerFinder; }
            set { _playerFinder = value; }
        }

        #endregion

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            _trafficSpawner = _sceneryService.SceneryData.trafficSpawner;
            _trafficSpawner.Container = _container;
            _trafficNetworkManager = _trafficSpawner.manager;
            if (simMode.IsReplayMode() == false)
            {
                SetVehicleComponents();
            }

            InitializeBusStops();
            InitializeTrafficLights();
            _spawnedEntitiesContainer = new GameObject("SpawnedEntitiesContainer");
            CreateTrafficVehicles();
            SetTrafficIntensity();
        }


        public void OnExerciseEndInScene()
        {
            //nothing to do   
        }

        #region INITIALIZE_BUS_STOPS

        private void InitializeBusStops()
        {
            IBusStop[] busStopArray = FindObjectsOfType<BusStop>();
            _BusStopList = new List<IBusStop>(busStopArray);
            if (_BusStopList.Count > 0)
            {
                foreach (BusStop bustop in _BusStopList)
                {
                    bustop.InitializeBusStop(this);
                }
            }
            else
            {
                systemsInitialized++;
                CheckServiceInitialized();
            }
        }

        #endregion

        #region INITIALIZE_LOGIC_TRAFFIC_LIGHTS

        private void InitializeTrafficLights()
        {
            // First we detect with unique id the logic traffic lights (LogicTrafficLight)
            // and the graphic traffic lights (GraphicTrafficLight)
            _TrafficLightList = FindObjectsOfType<LogicTrafficLight>();
            GraphicTrafficLight[] graphicTrafficLightArray =
                FindObjectsOfType<GraphicTrafficLight>();

            Dictionary<int, GraphicTrafficLight> graphicTrafficLights = new Dictionary<int, GraphicTrafficLight>();
            foreach (GraphicTrafficLight graphictrafficlight in graphicTrafficLightArray)
            {
                graphicTrafficLights.Add(graphictrafficlight.ID, graphictrafficlight);
            }

            foreach (LogicTrafficLight logictrafficlight in _TrafficLightList)
            {
                GraphicTrafficLight graphictrafficlight;
                if (graphicTrafficLights.TryGetValue(logictrafficlight._id, out graphictrafficlight))
                {
                    logictrafficlight.InitializeTrafficLight(graphictrafficlight);
                }
            }

            // Simple traffic lights are initialized on their own
            TSTrafficLight[] simpletl = FindObjectsOfType<TSTrafficLight>();
            foreach (TSTrafficLight item in simpletl)
            {
                item.Initialize();
            }
        }

        #endregion

        public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType)
        {

        }

        public void RegisterBusStop(IBusStop busStop)
        {
            busStop.OnBusStopEvent += OnBusStopEvent;
        }

        public void BusStopReady()
        {
            _InitializedBusStops++;
            if (_BusStopList.Count == _InitializedBusStops)
            {
                ReleaseStops();
                systemsInitialized++;
                CheckServiceInitialized();
            }
        }

        #region BUSSTOPS

        public void FillAllBusStops()
        {
            FillStops();
            if (ObjectUtil.IsNotNull(OnFillBusStops))
            {
                OnFillBusStops();
            }
        }

        public void ReleaseAllBusStops()
        {
            ReleaseStops();
            if (ObjectUtil.IsNotNull(OnReleaseBusStops))
            {
                OnReleaseBusStops();
            }
        }

        private void FillStops()
        {
            foreach (IBusStop busStop in _BusStopList)
            {
                busStop.FillBusStop();
            }
        }

        private void ReleaseStops()
        {
            foreach (IBusStop busStop in _BusStopList)
            {
                busStop.EmptyBusStop();
            }
        }

        public IBusStop GetCurrentBusStop()
        {
            throw new NotImplementedException();
        }

        #endregion

        #region TRAFFIC MANAGEMENT

        public void ClearTraffic()
        {
            _trafficSpawner.RemoveAllCars();
            OnTrafficCleared?.Invoke();
        }

        public void ClearCrossingEntities()
        {
            for (int i = 0; i < _spawnedEntitiesContainer.transform.childCount; i++)
            {
                Destroy(_spawnedEntitiesContainer.transform.GetChild(i).gameObject);
            }

            OnCrossingEntityCleared?.Invoke();
        }

        public void SetTrafficIntensity(float intensity)
        {
            string scenarioParam;
            if (_contextService.CurrentExerciseParameteres.TryGetValue("SCENARIO", out scenarioParam))
            {
                _trafficSpawner.Amount = (scenarioParam.ToLower() == "testland")
                    ? 0
                    : Mathf.RoundToInt(_trafficSpawner.totalAmountOfCars * Mathf.Clamp(intensity, 0f, 1f));
                if (Mathf.Approximately(intensity, 0f))
                {
                    ClearTraffic();
                }

                OnTrafficIntensityChanged?.Invoke(intensity);
            }
        }

        public bool TrafficIntensityLocked { get; set; }
        public float TrafficIntensity { get; set; }
        public event Action<float> OnTrafficIntensityChanged;

        public event Action OnTrafficCleared;
        public event Action OnCrossingEntityCleared;

        #endregion

        #region LIFE_ESPECT_TRAFFIC_ENTITIES_SAPWNING
        public void SpawnAccidentByDifficulty(TDifficulty diff)
        {
            Vector3? position;
            Quaternion? rotation;
            GetPositionAndRotationInFrontOf(100.0f, out position, out rotation);
            if (position != null && rotation != null)
            {
                _netSpawningObjects[_trafficSpawner.CrashPrefab.name] =
                    new TargetTransform((Vector3) position, (Quaternion) rotation);
                _spawnService.NetSpawn(_trafficSpawner.CrashPrefab, OnNetSpawn);
                OnSpawnAccident?.Invoke();
            }
        }

        public void SpawnBrokenCarByDifficulty(TDifficulty diff)
        {
            Vector3? position;
            Quaternion? rotation;
            GetPositionAndRotationInFrontOf(100.0f, out position, out rotation);
            if (position != null && rotation != null)
            {
                _netSpawningObjects[_trafficSpawner.BrokenCarPrefab.name] =
                    new TargetTransform((Vector3) position, (Quaternion) rotation);
                _spawnService.NetSpawn(_trafficSpawner.BrokenCarPrefab, OnNetSpawn);
                OnSpawnBrokenCar?.Invoke();
            }
        }

        public void SpawnBrokenCarByDistance(float distance)
        {
            Vector3? position;
            Quaternion? rotation;
            GetPositionAndRotationInFrontOf(distance, out position, out rotation);
            if (position != null && rotation != null)
            {
                _netSpawningObjects[_trafficSpawner.BrokenCarPrefab.name] =
                    new TargetTransform((Vector3) position, (Quaternion) rotation);
                _spawnService.NetSpawn(_trafficSpawner.BrokenCarPrefab, OnNetSpawn);
                OnSpawnBrokenCar?.Invoke();
            }
        }

        public void SpawnAccidentByDistance(float distance)
        {
            Vector3? position;
            Quaternion? rotation;
            GetPositionAndRotationInFrontOf(distance, out position, out rotation);
            if (position != null && rotation != null)
            {
                _netSpawningObjects[_trafficSpawner.CrashPrefab.name] =
                    new TargetTransform((Vector3) position, (Quaternion) rotation);
                _spawnService.NetSpawn(_trafficSpawner.CrashPrefab, OnNetSpawn);
                OnSpawnAccident?.Invoke();
            }
        }

        public void SpawnVehicleByDistance(TVehicleType vType = TVehicleType.car, float distance = 10)
        {
            float vehicleLength = CalculateVehicleLength();
            distance = vehicleLength + distance;
            GetPositionAndRotationBehind(distance, out _targetposition, out _targetrotation, out _pointindex, out _laneindex);
            if (_targetposition != null && _targetrotation != null && _laneindex != null && _pointindex != null)
            {
                _trafficVehicleFactoryService.Create(TrafficVehicleInfo.Id.Ambulance, OnEmergencySpawn);

                OnVehicledSpawned?.Invoke(vType);
            }
        }

        private float CalculateVehicleLength()
        {
            //Get vehicle length
            var vehiclePos = _vehicleService.MainVehicle.Dynamics.VehicleTransform.Position;
            var lastVehiclePos = _lastVehicleQuery.VehicleTransform.Position;
            var vehicleLength = (vehiclePos - lastVehiclePos).magnitude;
            return vehicleLength;
        }

        private Vector3? _targetposition;
        private Quaternion? _targetrotation;
        private int? _pointindex;
        private int? _laneindex;

        public bool SpawnVehicleByTime(TVehicleType vType = TVehicleType.car, float time = 5)
        {
            throw new NotImplementedException();
        }

        public event Action<TVehicleType> OnVehicledSpawned;

        public void SpawnCrossingEntity(TCrossingEntityType cType = TCrossingEntityType.pedestrian, float distance = 50)
        {
            Vector3? position;
            Quaternion? rotation;
            GetPositionAndRotationCrossEntity(distance, out position, out rotation);
            if (position != null && rotation != null)
            {
                GameObject prefab = _trafficSpawner.CrossingEntities.Find(item =>
                    item.GetComponent<CrossingEntityMovement>().Type == cType);
                _netSpawningObjects[prefab.name] = new TargetTransform((Vector3) position, (Quaternion) rotation);
                _spawnService.NetSpawn(prefab, OnNetSpawn);
                OnCrossingEntitySpawned?.Invoke(cType);
            }
        }

        #endregion

        #region OLD_SPAWNING_METHODS

        public void SpawnCrossingEntityByDistance(TCrossingEntityType cType = TCrossingEntityType.pedestrian,
            float distance = 50)
        {
            throw new NotImplementedException();
        }

        public void SpawnCrossingEntityByDifficulty(TCrossingEntityType cType = TCrossingEntityType.pedestrian,
            TDifficulty diff = TDifficulty.Easy)
        {
            throw new NotImplementedException();
        }


        public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, int laneindex)
        {
            throw new NotImplementedException();
        }


        public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, int laneindex, out TSTrafficAI entity)
        {
            throw new NotImplementedException();
        }
        #endregion

        public event Action OnSpawnBrokenCar;
        public event Action<TCrossingEntityType> OnCrossingEntitySpawned;
        public event Action OnSpawnAccident;

        #region INTERNAL_ATRIBUTES

        public event Action<TSLaneInfo> OnUserLaneChange; //lane of player
        public event Action<TSLaneInfo, int> OnUserStopSpot; //lane of player, connector of player
        public event Action<TSLaneInfo, int> OnUserStopNextNodeEnter; //lane of player, node to check forceStop
        public event Action<TSTrafficLight, int> OnUserTrafficLightEnter; //trafficlight of player, node enter
        public event Action<TSTrafficLight, int> OnUSerTrafficLightNextNodeEnter;
        public event Action<TSLaneInfo, int> OnReservedNodeStep; //lane of user with reserved node
        public event Action<TSLaneInfo, int> OnUserYieldSpot;
        public event Action<TSLaneInfo, int> OnUserYieldNextNodeEnter;

        #region Yield Events

        public event Action<TSPoints> PlacedInPriorityNode;

        #endregion

        /*Stop Events*/
        public event Action<TSPoints> StopWatched;

        public event Action<TSPoints> StopCrossed;

        public event Action<TSPoints> StopFinished;

        /*TrafficLightEvents*/
        public event Action<TSTrafficLight> TrafficLightWatched;

        public event Action<TSTrafficLight> TrafficLightCrossed;

        public event Action<TSTrafficLight> TrafficLightFinished;

        public event Action<LaneInfo> NewNodeReached;

        public event Action<LaneInfo> UpdatedLaneInfo;
        public event Action<VehicleAroundEventsArg> VehicleBehind;

        #endregion

        #region AUXILIARY_STUFF

        public event BusStopEventHandler OnBusStopEvent;
        public event Action OnBusStopEnter;
        public event Action OnBusStopExit;
        public event Action OnFillBusStops;
        public event Action OnReleaseBusStops;
        private SMKTrafficSpawner _trafficSpawner;
        private SMKTrafficPlayerFinder _playerFinder;
        private SMKPlayerReservePoints _playerReservePoints;
        private TSMainManager _trafficNetworkManager;
        private GameObject _carsContainer;
        private GameObject _spawnedEntitiesContainer;
        private int _totalcars;
        private List<GameObject> _trafficVehicles = new List<GameObject>();
        private int systemsInitialized;
        private int systemsToInitialize = 2;
        private Dictionary<VehicleFactory.TrafficVehicleInfo.Id, int> _maxVehiclePerType;
        private Dictionary<String, TargetTransform> _netSpawningObjects = new Dictionary<String, TargetTransform>();
        private List<IBusStop> _BusStopList;
        private int _InitializedBusStops;
        private LogicTrafficLight[] _TrafficLightList;
        private VehicleDynamics.IVehicle _lastVehicleQuery;
        public class PlayerFinderFactory : Zenject.Factory<SMKTrafficPlayerFinder>
        {
        }

        public class ColliderFactory : Zenject.Factory<EncapsulateColliderUtility>
        {
        }

        #endregion

        public void GetPositionRelativeToUserVehicle(float distance, out Vector3? position, out Quaternion? rotation)
        {
            if (distance > 0)
            {
                GetPositionAndRotationInFrontOf(distance, out position, out rotation);
            }
            else
            {
                float vehicleLength = CalculateVehicleLength();
                distance = vehicleLength + -(distance);
                GetPositionAndRotationBehind(distance, out position, out rotation);
            }
        }

        #region VEHICLE_WORLD_MODIFICATIONS_PRIVATE_METHODS

        private void OnCompletedVehicleSpawned()
        {
            if (_playerFinder != null)
            {
                _playerFinder.Initialize(_trafficNetworkManager);
            }
        }

        private void OnVehicleReady()
        {
            _lastVehicleQuery = _vehicleService.LastVehicle.Dynamics;
        }

        private void CreateTrafficVehicles()
        {
            _carsContainer = new GameObject("TrafficCarsContainer");
            _totalcars = CalculateTotalCars();
            for (int i = 0; i < _trafficSpawner.VehiclesIds.Count; i++)
            {
                int vehicleCount = 0;
                _maxVehiclePerType.TryGetValue(_trafficSpawner.VehiclesIds[i].Id, out vehicleCount);
                for (int j = 0; j < vehicleCount; j++)
                {
                    _trafficVehicleFactoryService.Create(_trafficSpawner.VehiclesIds[i].Id, OnVehicleCreated);
                }
            }
            if (_totalcars == 0)
            {
                InitSpawner();
            }
        }

        private int CalculateTotalCars()
        {
            _maxVehiclePerType = new Dictionary<TrafficVehicleInfo.Id, int>();
            int total = 0;
            for (int i = 0; i < _trafficSpawner.VehiclesIds.Count; i++)
            {
                int amount =
                    (Mathf.FloorToInt(
                        _trafficSpawner.Amount * _trafficSpawner.VehiclesIds[i].Proportion / 100.0f));
                _maxVehiclePerType.Add(_trafficSpawner.VehiclesIds[i].Id, amount);
                total += amount;
            }

            return total;
        }

        private void OnVehicleCreated(GameObject vehicle)
        {
            vehicle.SetActive(false);
            vehicle.transform.parent = _carsContainer.transform;
            _trafficVehicles.Add(vehicle);
            TrafficParticleEmmiter particleEmmiter =
                vehicle.GetComponentInChildren<TrafficParticleEmmiter>();
            if (particleEmmiter != null)
            {
                particleEmmiter.Initialize();
            }


            if (_totalcars == _trafficVehicles.Count)
            {
                InitSpawner();
            }
        }

        private void InitSpawner()
        {
            _trafficSpawner.initializeOnStart = false;
            _trafficSpawner.InitializeMe(_trafficVehicles);
            systemsInitialized++;
            CheckServiceInitialized();
        }

        private void CheckServiceInitialized()
        {
            if (systemsInitialized == systemsToInitialize)
            {
                IsServiceReady = true;
                if (OnServiceReady != null)
                {
                    OnServiceReady.Invoke(this);
                }
            }
        }

        private void SetVehicleComponents()
        {
            //Add an encapsule collider with boundaries to determine distance to player
            EncapsulateColliderUtility collider = _encapsuleColliderFactory.Create();
            _playerFinder = _playerFinderFactory.Create();
            _playerReservePoints = _playerFinder.gameObject.GetComponent<SMKPlayerReservePoints>();
            collider.gameObject.transform.position = Vector3.zero;
            collider.gameObject.transform.rotation = Quaternion.identity;
            _vehicleService.MainVehicle.AddChild(collider.transform);
            VPVehicleController controller = _vehicleService.MainVehicle.GetComponentInVehicle<VPVehicleController>();
            Quaternion originalRotation = controller.transform.rotation;
            //If bounds are calculated rotated, they are mostly wrong
            controller.transform.rotation = Quaternion.identity;
            collider.AddChildBoundsCollider(controller.gameObject, true);
            controller.transform.rotation = originalRotation;
            //Set original rotation to add new children colliders
            collider.gameObject.transform.rotation = controller.transform.rotation;
            //Same for the trailers
            for (int i = 0; i < _vehicleService.Trailers.Length; i++)
            {
                EncapsulateColliderUtility trailerCollider = _encapsuleColliderFactory.Create();
                trailerCollider.gameObject.transform.position = Vector3.zero;
                trailerCollider.gameObject.transform.rotation = Quaternion.identity;
                _vehicleService.Trailers[i].AddChild(trailerCollider.transform);
                VPVehicleController trailerController =
                    _vehicleService.Trailers[i].GetComponentInVehicle<VPVehicleController>();
                Quaternion originalTrailerRotation = trailerController.transform.rotation;
                trailerController.transform.rotation = Quaternion.identity;
                trailerCollider.AddChildBoundsCollider(trailerController.gameObject, true);
                trailerController.transform.rotation = originalTrailerRotation;
                trailerCollider.gameObject.transform.rotation = trailerController.transform.rotation;
            }

            _trafficSpawner.transform.position = Vector3.zero;
            _vehicleService.MainVehicle.AddChild(_trafficSpawner.transform);
            _playerFinder.transform.position = Vector3.zero;
            _vehicleService.MainVehicle.AddChild(_playerFinder.transform);
            _playerFinder.LaneChanged += OnPointChanged;
            _playerReservePoints.StopConnectorFound += OnStopConnectorFound;
            _playerReservePoints.TrafficLightFound += OnTrafficLightFound;
        }

        private void OnYieldConnectorFound(object sender, YieldConnectorEventArgs yieldConnectorEventArgs)
        {
            OnUserYieldSpot?.Invoke(yieldConnectorEventArgs.LaneInfo, yieldConnectorEventArgs.ConnectorIndex);
        }

        private void OnTrafficLightFound(object sender, TrafficLightEventArgs trafficLightEventArgs)
        {
            OnUserTrafficLightEnter?.Invoke(trafficLightEventArgs.TrafficLight, trafficLightEventArgs.node);
        }

        private void OnStopConnectorFound(object sender, StopConnectorEventArgs stopConnectorEventArgs)
        {
            if (StopWatched != null)
            {
                StopWatched(stopConnectorEventArgs.Point);
            }
        }

        private void OnPointChanged(object sender, LaneChangedEventArgs laneChangedEventArgs)
        {
            TSPoints point = laneChangedEventArgs.Connector != -1
                ? _trafficNetworkManager.lanes[laneChangedEventArgs.Lane].connectors[laneChangedEventArgs.Connector]
                    .points[laneChangedEventArgs.Point]
                : _trafficNetworkManager.lanes[laneChangedEventArgs.Lane].points[laneChangedEventArgs.Point];
            if (point.reservationID != 0 && point.reservationID != _playerReservePoints.Id)
            {
                OnReservedNodeStep?.Invoke(_trafficNetworkManager.lanes[laneChangedEventArgs.Lane],
                    laneChangedEventArgs.Point);
                if (OnUserYieldNextNodeEnter != null)
                {
                    OnUserYieldNextNodeEnter.Invoke(_trafficNetworkManager.lanes[laneChangedEventArgs.Lane],
                        laneChangedEventArgs.Point);
                }
            }

            if (laneChangedEventArgs.Connector != -1)
            {
                if (_trafficNetworkManager.lanes[laneChangedEventArgs.Lane].connectors[laneChangedEventArgs.Connector]
                    .connectorReservedByTrafficLight)
                {
                    OnUSerTrafficLightNextNodeEnter?.Invoke(
                        _trafficNetworkManager.lanes[laneChangedEventArgs.Lane].trafficLight,
                        laneChangedEventArgs.Point);
                }

                if (_trafficNetworkManager.lanes[laneChangedEventArgs.Lane].connectors[laneChangedEventArgs.Connector]
                    .forcedStop)
                {
                    OnUserStopNextNodeEnter?.Invoke(_trafficNetworkManager.lanes[laneChangedEventArgs.Lane],
                        laneChangedEventArgs.Point);
                }
            }
        }

        private Vector3? GetPositionInFrontOfCar(float distance)
        {
            int laneId = _playerFinder.laneFound;
            int point = _playerFinder.pointFound;
            float traveledDistance = 0;
            while (traveledDistance < distance)
            {
                if (laneId < _trafficNetworkManager.lanes.Length &&
                    point < (_trafficNetworkManager.lanes[laneId].points.Length - 1))
                {
                    Vector3 vector = _trafficNetworkManager.lanes[laneId].points[point + 1].point -
                                     _trafficNetworkManager.lanes[laneId].points[point].point;
                    traveledDistance += vector.magnitude;
                    point++;
                }
                else if (point == (_trafficNetworkManager.lanes[laneId].points.Length - 1))
                {
                    for (int i = 0; i < _trafficNetworkManager.lanes[laneId].connectors.Length; i++)
                    {
                        if (_trafficNetworkManager.lanes[laneId].connectors[i].direction ==
                            TSLaneConnector.Direction.Straight)
                        {
                            laneId = _trafficNetworkManager.lanes[laneId].connectors[i].nextLane;
                            point = 0;
                            break;
                        }
                    }

                    if (point != 0)
                    {
                        return null;
                    }
                }
            }

            return _trafficNetworkManager.lanes[laneId].points[point].point;
        }

        private Vector3? GetPositionBehindCar(float distance)
        {
            int laneId = _playerFinder.laneFound;
            int point = _playerFinder.pointFound;
            float traveledDistance = 0;
            while (traveledDistance < distance)
            {
                if (laneId < _trafficNetworkManager.lanes.Length && point > 1)
                {
                    Vector3 vector = _trafficNetworkManager.lanes[laneId].points[point].point -
                                     _trafficNetworkManager.lanes[laneId].points[point - 1].point;
                    traveledDistance += vector.magnitude;
                    point--;
                }
                else
                {
                    return null;
                }
            }

            return _trafficNetworkManager.lanes[laneId].points[point].point;
        }

        private void GetPositionAndRotationInFrontOf(float distance, out Vector3? position, out Quaternion? rotation)
        {
            int laneId = _playerFinder.laneFound;
            int point = _playerFinder.pointFound;
            position = null;
            rotation = null;
            Vector3 direction = Vector3.zero;
            float traveledDistance = 0;

            while (traveledDistance < distance)
            {
                if (laneId < _trafficNetworkManager.lanes.Length &&
                    point < (_trafficNetworkManager.lanes[laneId].points.Length - 1))
                {
                    direction = _trafficNetworkManager.lanes[laneId].points[point + 1].point -
                                _trafficNetworkManager.lanes[laneId].points[point].point;
                    traveledDistance += direction.magnitude;
                    point++;
                }
                else if (point == (_trafficNetworkManager.lanes[laneId].points.Length - 1))
                {
                    for (int i = 0; i < _trafficNetworkManager.lanes[laneId].connectors.Length; i++)
                    {
                        if (_trafficNetworkManager.lanes[laneId].connectors[i].direction ==
                            TSLaneConnector.Direction.Straight)
                        {
                            laneId = _trafficNetworkManager.lanes[laneId].connectors[i].nextLane;
                            point = 0;
                            break;
                        }
                    }

                    if (point != 0)
                    {
                        return;
                    }
                }
            }

            position = _trafficNetworkManager.lanes[laneId].points[point].point;
            rotation = Quaternion.LookRotation(direction.normalized);
        }

        private void GetPositionAndRotationBehind(float distance, out Vector3? position, out Quaternion? rotation)
        {
            int laneId = _playerFinder.laneFound;
            int point = _playerFinder.pointFound;
            float traveledDistance = 0;
            Vector3 direction = Vector3.zero;
            position = null;
            rotation = null;
            while (traveledDistance < distance)
            {
                if (laneId < _trafficNetworkManager.lanes.Length && point > 1)
                {
                    direction = _trafficNetworkManager.lanes[laneId].points[point].point -
                                _trafficNetworkManager.lanes[laneId].points[point - 1].point;
                    traveledDistance += direction.magnitude;
                    point--;
                }
                else
                {
                    return;
                }
            }

            position = _trafficNetworkManager.lanes[laneId].points[point].point;
            rotation = Quaternion.LookRotation(direction.normalized);
        }

        private void GetPositionAndRotationBehind(float distance, out Vector3? position, out Quaternion? rotation, out int? pointindex, out int? laneindex)
        {
            int laneId = _playerFinder.laneFound;
            int point = _playerFinder.pointFound;
            float traveledDistance = 0;
            Vector3 direction = Vector3.zero;
            position = null;
            rotation = null;
            pointindex = null;
            laneindex = null;
            while (traveledDistance < distance)
            {
                if (laneId < _trafficNetworkManager.lanes.Length && point > 1)
                {
                    direction = _trafficNetworkManager.lanes[laneId].points[point].point -
                                _trafficNetworkManager.lanes[laneId].points[point - 1].point;
                    traveledDistance += direction.magnitude;
                    point--;
                }
                else
                {
                    return;
                }
            }

            position = _trafficNetworkManager.lanes[laneId].points[point].point;
            rotation = Quaternion.LookRotation(direction.normalized);
            laneindex = laneId;
            pointindex = point + 1;
        }

        private void GetPositionAndRotationCrossEntity(float distance, out Vector3? position, out Quaternion? rotation)
        {
            int laneId = _playerFinder.laneFound;
            int point = _playerFinder.pointFound;
            position = null;
            rotation = null;
            Vector3 direction = Vector3.zero;
            float traveledDistance = 0;

            while (traveledDistance < distance)
            {
                if (laneId < _trafficNetworkManager.lanes.Length &&
                    point < (_trafficNetworkManager.lanes[laneId].points.Length - 1))
                {
                    direction = _trafficNetworkManager.lanes[laneId].points[point + 1].point -
                                _trafficNetworkManager.lanes[laneId].points[point].point;
                    traveledDistance += direction.magnitude;
                    point++;
                }
                else if (point == (_trafficNetworkManager.lanes[laneId].points.Length - 1))
                {
                    for (int i = 0; i < _trafficNetworkManager.lanes[laneId].connectors.Length; i++)
                    {
                        if (_trafficNetworkManager.lanes[laneId].connectors[i].direction ==
                            TSLaneConnector.Direction.Straight)
                        {
                            laneId = _trafficNetworkManager.lanes[laneId].connectors[i].nextLane;
                            point = 0;
                            break;
                        }
                    }

                    if (point != 0)
                    {
                        return;
                    }
                }
            }

            Vector3 lateralOffset = (Vector3.Cross(Vector3.up, direction)).normalized;

            position = _trafficNetworkManager.lanes[laneId].points[point].point + lateralOffset * 5;
            rotation = Quaternion.LookRotation(lateralOffset * -1);
        }

        private void SetTrafficIntensity()
        {
            _trafficSpawner.Amount = 30;
        }

        public float GetUserLaneSpeed()
        {
            float speedLimit;
            int laneId = _playerFinder.laneFound;
            if (_trafficNetworkManager == null || _trafficNetworkManager.lanes == null)
            {
                return float.PositiveInfinity;
            }

            if ((laneId < 0) || (laneId >= _trafficNetworkManager.lanes.Length))
            {
                speedLimit = float.PositiveInfinity;
            }
            else if ((_trafficNetworkManager.lanes != null) &&
                     ((((int) _trafficNetworkManager.lanes[laneId].vehicleType) & 0x80) <= 0))
            {
                speedLimit = _trafficNetworkManager.lanes[laneId].maxSpeed;
            }
            else
            {
                speedLimit = float.PositiveInfinity;
            }

            return speedLimit;
        }

        private void OnNetSpawn(GameObject gameObject)
        {
            if (!_netSpawningObjects.ContainsKey(StringUtils.RemoveCloneSuffix(gameObject.name)))
            {
                _spawnService.Destroy(gameObject);
                return;
            }

            TargetTransform targetTransform = _netSpawningObjects[StringUtils.RemoveCloneSuffix(gameObject.name)];
            gameObject.transform.position = targetTransform.position;
            gameObject.transform.rotation = targetTransform.rotation;
            gameObject.transform.parent = _spawnedEntitiesContainer.transform;
        }

        private void OnEmergencySpawn(GameObject gameObject)
        {
            gameObject.SetActive(false);
            SMKTrafficSpawner _tSpawner = _trafficSpawner;
            _tSpawner.AddCarAtPositionWithRotation(gameObject.GetComponent<SMKTrafficAI>(), _targetposition.Value, _targetrotation.Value, _laneindex.Value, _pointindex.Value);
            gameObject.transform.parent = _spawnedEntitiesContainer.transform;
            gameObject.SetActive(true);
            gameObject.GetComponent<EmergencyCarLightsController>().enabled = true;
            gameObject.GetComponent<TrafficParticleEmmiter>().Initialize();
            AudioSource[] sources = gameObject.GetComponentsInChildren<AudioSource>();
            foreach (AudioSource source in sources)
            {
                source.enabled = true;
            }
        }


        #endregion

        #region ISCENAROSERVICE_STUFF
        public void FinalizeInScene()
        {

        }
        public TSLaneConnector GetConnectorBetweenLanes(TSLaneInfo originLane, TSLaneInfo endLane)
        {
            return null;
        }

        public LaneInfo CurrentLaneInfo()
        {
            throw new NotImplementedException();
        }

        #endregion

    }
}
