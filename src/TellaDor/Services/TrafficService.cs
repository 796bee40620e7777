/*
 * Runs the road traffic of a scene for one simulator instance: it builds a pool of traffic
 * vehicles, starts the traffic spawner, attaches the player's lane finder to the traffic lane
 * network, and turns lane, stop and traffic-light progress into events. InitializeInScene drives
 * setup, and the service reports ready only after two counted parts finish, the bus stops and the
 * spawner; either part may finish at once or later through callbacks. Requested obstacles such as
 * accidents, broken cars, crossing entities and an emergency vehicle are placed by walking lane
 * points ahead of or behind the player's current lane point. Bus stop fill and release commands
 * and traffic light states are relayed through the network message service: the simulation-mode
 * instance sends light states and other instances apply them. FinalizeInScene and OnDestroy undo
 * the setup.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VehicleDynamics;
using TellaDor.Services.Network;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using Zenject;
using VehicleFactory;
using TellaDor.SimulatorModes;
using TellaDor.Services.EnvironmentService;

namespace TellaDor.Services
{
    public class TrafficService : MonoService, ITrafficService
    {
        private static readonly string logTag = nameof(TrafficService);

        [Inject]
        private INetworkMessageService netService;
        /// <summary>
        /// Handles returned when the client message handlers are registered; NetDispose passes them
        /// back to unregister those handlers.
        /// </summary>
        private NetworkMessageID fillStopsMessage;
        private NetworkMessageID releaseStopsMessage;
        private NetworkMessageID trafficLightMessage;

        /// <summary>
        /// Server-side list of connections that asked for traffic light updates through
        /// TRAFFICLIGHT_REQUEST. Entries are only ever added, and BroadcastTrafficLight filters
        /// them against the live server connections.
        /// </summary>
        private List<NetworkConnection> connections = new List<NetworkConnection>();
        private SMKTrafficSpawner _trafficSpawner;
        [Inject]
        private IVehicleService _vehicleService;
        [Inject]
        private ISceneryService _sceneryService;
        [Inject]
        private ITrafficVehicleFactoryService _trafficVehicleFactoryService;
        [Inject]
        private DiContainer _container;
        [Inject]
        private ColliderFactory _encapsuleColliderFactory;
        [Inject]
        private PlayerFinderFactory _playerFinderFactory;
        [Inject]
        private ISpawnService _spawnService;
        [Inject]
        private IContextService _contextService;
        [Inject]
        private ISimulatorModes simMode;
        [Inject]
        private IInputService _inputService;
        [Inject]
        private IEnvironmentComponents _environmentComponents;


        private DeformableSurfaceTraffic _deformableSurfaceTraffic;
        private float _trafficIntensity;
        private SMKTrafficPlayerFinder _playerFinder;
        private SMKPlayerReservePoints _playerReservePoints;
        private TSMainManager _trafficNetworkManager;
        private GameObject _carsContainer;
        private GameObject _spawnedEntitiesContainer;
        /// <summary>
        /// Number of vehicles requested from the factory by CreateTrafficVehicles. OnVehicleCreated
        /// compares the growing _trafficVehicles list against it to tell when the pool is complete.
        /// </summary>
        private int _totalcars;
        private List<GameObject> _trafficVehicles = new List<GameObject>();
        /// <summary>
        /// Target of the ready count. One part is the bus stops and the other is the spawner;
        /// CheckServiceInitialized raises OnServiceReady when systemsInitialized reaches this
        /// value.
        /// </summary>
        private int systemsToInitialize = 2;
        private int systemsInitialized;
        /// <summary>
        /// Per-type vehicle counts that CalculateTotalCars computes from the spawner amount and
        /// each type's proportion.
        /// </summary>
        private Dictionary<TrafficVehicleInfo.Id, int> _maxVehiclePerType;
        private List<IBusStop> _BusStopList;
        /// <summary>
        /// Number of stops that have reported through BusStopReady.
        /// </summary>
        private int _InitializedBusStops;
        private LogicTrafficLight[] _TrafficLightList;
        /// <summary>
        /// Spawn target for the emergency vehicle. SpawnVehicleByDistance writes these fields and
        /// OnEmergencySpawn reads them when the factory callback arrives, so they must still hold
        /// the values of the request being served.
        /// </summary>
        private Vector3? _targetposition;
        private Quaternion? _targetrotation;
        private int? _pointindex;
        private int? _laneindex;
        /// <summary>
        /// Dynamics of the last vehicle in the user's combination, captured by OnVehicleReady.
        /// CalculateVehicleLength measures from the main vehicle to this one.
        /// </summary>
        private IVehicle _lastVehicleQuery;
        /// <summary>
        /// A single instance that is updated in place on each lane change and handed out by
        /// CurrentLaneInfo and by the lane events, so anyone holding the reference sees later
        /// changes.
        /// </summary>
        private LaneInfo _currentLaneInfo = new LaneInfo();
        /// <summary>
        /// Pending spawn placements keyed by prefab name. OnNetSpawn looks up the spawned object's
        /// name, without its clone suffix, in this map. A new request for the same prefab
        /// overwrites the earlier target, and entries remain after use.
        /// </summary>
        private Dictionary<string, TargetTransform> _netSpawningObjects = new Dictionary<string, TargetTransform>();
        private bool _trafficIntensityLocked;
        /// <summary>
        /// Largest value of the finder's CurrentDistanceToPoint at which most spawn requests are
        /// allowed to go ahead; the request fails with an error above it.
        /// </summary>
        private float _spawnDistanceMargin = 36f;

        #region Network Methods

        /// <summary>
        /// Registers bus stop and traffic light messaging. InitializeInScene calls it last, after
        /// the light list exists, because the light sync coroutine started here reads that list.
        /// </summary>
        private void NetInitialize()
        {
            NetBusStopsInit();
            NetTrafficLightsInit();
        }

        /// <summary>
        /// Stops every coroutine on this component, including the light sync and FindVehicleBehind
        /// loops, then removes the three client handlers registered during setup.
        /// </summary>
        public void NetDispose()
        {
            StopAllCoroutines();

            netService.UnRegisterClientMessageHandler(fillStopsMessage);
            netService.UnRegisterClientMessageHandler(releaseStopsMessage);
            netService.UnRegisterClientMessageHandler(trafficLightMessage);
        }

        #region BusStop

        /// <summary>
        /// Each client handles fill and release by changing only its local stops. The server is set
        /// to rebroadcast these messages to the other clients, so a command raised on one instance
        /// reaches the rest without echoing back to the sender.
        /// </summary>
        private void NetBusStopsInit()
        {
            fillStopsMessage = netService.RegisterClientMessageHandler<EmptyNetMessage>(NetMessageType.BUSSTOP_FILL, NetFillStops);
            releaseStopsMessage = netService.RegisterClientMessageHandler<EmptyNetMessage>(NetMessageType.BUSSTOP_RELEASE, NetReleaseStops);

            netService.RegisterServerBroadcastOthers<EmptyNetMessage>(NetMessageType.BUSSTOP_FILL);
            netService.RegisterServerBroadcastOthers<EmptyNetMessage>(NetMessageType.BUSSTOP_RELEASE);
        }

        /// <summary>
        /// Tells the server that a fill happened here; FillAllBusStops pairs this call with the
        /// local fill.
        /// </summary>
        private void OnFillStops()
        {
            netService.ClientSendMessageToServer(NetMessageType.BUSSTOP_FILL);
        }

        private void OnReleaseStops()
        {
            netService.ClientSendMessageToServer(NetMessageType.BUSSTOP_RELEASE);
        }

        /// <summary>
        /// Reports a traffic error through the network service. Every rejected spawn or intensity
        /// request ends here.
        /// </summary>
        private void SendError()
        {
            netService.ClientSendErrorMessage(NetError.TRAFFIC);
        }

        /// <summary>
        /// Network path for a fill raised elsewhere. It changes the stops but neither raises
        /// OnFillBusStops nor sends the message again, which keeps the broadcast from looping.
        /// </summary>
        private void NetFillStops(BaseNetMessage netmsg)
        {
            FillStops();
        }

        private void NetReleaseStops(BaseNetMessage netmsg)
        {
            ReleaseStops();
        }

        #endregion

        #region TrafficLight

        /// <summary>
        /// Instances outside simulation mode do not run their own light cycle. Each logic light is
        /// disabled, so states arrive only from the network, and the server is told that this
        /// client is ready for light updates.
        /// </summary>
        private void InitClientSide()
        {
            foreach (LogicTrafficLight lightlight in _TrafficLightList)
            {
                lightlight.DisableTrafficLight();
            }
            netService.ClientSendMessageToServer(NetMessageType.TRAFFICLIGHT_INIT_CLIENTSIDE);
        }

        /// <summary>
        /// Registers the client handler for light states and two server handlers:
        /// TRAFFICLIGHT_REQUEST records a listening connection, and TRAFFICLIGHT_INFO relays a
        /// state to those connections. In simulation mode this instance becomes the source of light
        /// states; otherwise it acts as a receiver.
        /// </summary>
        private void NetTrafficLightsInit()
        {    
            trafficLightMessage = netService.RegisterClientMessageHandler<TrafficLightNetMessage>(NetMessageType.TRAFFICLIGHT_INFO, SetTrafficLight);

            netService.RegisterServerMessageHandler(NetMessageType.TRAFFICLIGHT_REQUEST, AddToRequest);
            netService.RegisterServerMessageHandler(NetMessageType.TRAFFICLIGHT_INFO, BroadcastTrafficLight);

            if (IsProductWithTraffic())
            {
                StartCoroutine(SyncLights());
            }
            else
            {
                InitClientSide();
            }
        }

        /// <summary>
        /// Every 0.1 seconds, once the service is ready, sends the state of each logic light that
        /// has a green light object. The sends are spread over frames: after each send, the count
        /// and half the light count go to MathUtils.IsMultipleOf, and when that holds the coroutine
        /// waits one frame. Convert.ToInt32 rounds halves to even, so 10 lights give 5 and 7 give
        /// 4.
        /// </summary>
        private IEnumerator SyncLights()
        {
            WaitForSeconds wait = new WaitForSeconds(0.1f);
            while (true)
            {
                if (IsServiceReady)
                {
                    int count = 0;
                    for (int i = 0; i < _TrafficLightList.Length; i++)
                    {
                        if (ObjectUtil.IsNull(_TrafficLightList[i].greenLight))
                            continue;

                        netService.ClientSendMessageToServer(NetMessageType.TRAFFICLIGHT_INFO, new TrafficLightNetMessage(_TrafficLightList[i]._id, _TrafficLightList[i].LightOn()));

                        count++;
                        if (MathUtils.IsMultipleOf(count, System.Convert.ToInt32(_TrafficLightList.Length * (0.5f))))
                        {
                            yield return null;
                        }
                    }
                }
                yield return wait;
            }
        }

        /// <summary>
        /// A connection that asks more than once is stored more than once. Intersect in
        /// BroadcastTrafficLight returns distinct items, so that connection still receives each
        /// state once.
        /// </summary>
        private void AddToRequest(NetworkMessage netmsg)
        {
            connections.Add(netmsg.conn);
        }

        /// <summary>
        /// Relays a light state to each requesting connection that is still in
        /// NetworkServer.connections and still connected. Connections that dropped stay in the list
        /// but are skipped here.
        /// </summary>
        private void BroadcastTrafficLight(NetworkMessage netmsg)
        {
            TrafficLightNetMessage trafficLightNetMessage = netmsg.ReadMessage<TrafficLightNetMessage>();

            IEnumerable<NetworkConnection> net = connections.Intersect(NetworkServer.connections);
            for (int i = 0; i < net.Count(); i++)
            {
                if (!net.ElementAt(i).isConnected) continue;
                netService.ServerSendMessageToClient(net.ElementAt(i), NetMessageType.TRAFFICLIGHT_INFO, trafficLightNetMessage);
            }
            net = null;
        }

        /// <summary>
        /// Client-side handling of a light state from the server; the state is applied to the
        /// matching local light.
        /// </summary>
        private void SetTrafficLight(BaseNetMessage netmsg)
        {
            TrafficLightNetMessage trafficLightNetMessage = netmsg as TrafficLightNetMessage;
            ApplyLight(trafficLightNetMessage.trafficLightId, trafficLightNetMessage.lightOn);
        }

        /// <summary>
        /// Finds the light by its _id with a linear search over the scene's logic lights.
        /// </summary>
        private void ApplyLight(int trafficLightId, TSTrafficLight.LightType lightOn)
        {
            _TrafficLightList.FirstOrDefault(tl => tl._id == trafficLightId).SetTrafficLightOn(lightOn);
        }

        #endregion

        #endregion

        public SMKTrafficSpawner TrafficSpawner { get { return _trafficSpawner; } }
        public SMKTrafficPlayerFinder PlayerFinder
        {
            get { return _playerFinder; }
            set { _playerFinder = value; }
        }
        public ITrafficVehicleFactoryService FactoryService
        {
            get { return _trafficVehicleFactoryService; }
            set { _trafficVehicleFactoryService = value; }
        }

        /// <summary>
        /// The setter stores the value, then recomputes the spawner amount through
        /// SetTrafficIntensity(float). That method may reject the change when the intensity is
        /// locked.
        /// </summary>
        public float TrafficIntensity
        {
            get { return _trafficIntensity; }
            set
            {
                _trafficIntensity = value;

                SetTrafficIntensity(_trafficIntensity);
            }
        }

        public bool TrafficIntensityLocked
        {
            get { return _trafficIntensityLocked; }
            set { _trafficIntensityLocked = value; }
        }

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        public event BusStopEventHandler OnBusStopEvent;
        public event Action OnBusStopEnter;
        public event Action OnBusStopExit;
        public event Action OnFillBusStops;
        public event Action OnReleaseBusStops;
        public event Action OnSpawnBrokenCar;
        public event Action<TVehicleType> OnVehicledSpawned;
        public event Action<float> OnTrafficIntensityChanged;
        public event Action OnTrafficCleared;
        public event Action OnCrossingEntityCleared;
        public event Action<TCrossingEntityType> OnCrossingEntitySpawned;
        public event Action OnSpawnAccident;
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
        public event Action<LaneInfo> UpdatedLaneInfo;
        public event Action<VehicleAroundEventsArg> VehicleBehind;


        /// <summary>
        /// Sets up the scene in a fixed order. The spawner and lane network are taken from the
        /// scenery first, because SetVehicleComponents starts FindVehicleBehind, which reads the
        /// lane network. Replay mode skips the vehicle components and leaves the player finder
        /// unset; the spawn and lane helpers read the finder. The spawner starts either directly or
        /// once the vehicle pool is full, and network setup comes last.
        /// </summary>
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            _trafficSpawner = _sceneryService.SceneryData.trafficSpawner;
            _trafficSpawner.unusedCarsPosition = _sceneryService.SceneryData.unusedAssetsPosition;
            _trafficSpawner.Container = _container;
            _trafficNetworkManager = _trafficSpawner.manager;

            // No es necesario si estás en modo Replay
            if(false == simMode.IsReplayMode())
            {
                SetVehicleComponents();
            }
            InitializeBusStops();
            InitializeTrafficLights();
            // Parent for every network-spawned obstacle and for the emergency vehicle, so
            // ClearCrossingEntities can remove them by walking its children.
            _spawnedEntitiesContainer = new GameObject("SpawnedEntitiesContainer");

            // With traffic, the pool is created from the unscaled spawner Amount first, and only
            // afterwards is Amount scaled by the exercise intensity. Without traffic, or when
            // Amount is 0, the spawner starts with the empty list.
            if (IsProductWithTraffic() && _trafficSpawner.Amount != 0)
            {
                CreateTrafficVehicles();
                SetTrafficIntensity();
            }
            else
            {
                InitSpawner();
            }

            _deformableSurfaceTraffic = new DeformableSurfaceTraffic(this, _environmentComponents);

            NetInitialize();
        }

        public void OnExerciseEndInScene()
        {
        }

        /// <summary>
        /// Unregisters messaging, destroys the pooled traffic vehicles and drops the stop, light
        /// and per-type lists. In Unity, objects already destroyed compare equal to null, so the
        /// log reports how many pooled vehicles were still alive, for example "Destroyed [18] of
        /// [20]".
        /// </summary>
        public void FinalizeInScene()
        {
            NetDispose();

            int destroyed = 0;
            int count = _trafficVehicles.Count;
            for (int i = 0; i < count; i++)
            {
                if (_trafficVehicles[i] != null)
                {
                    Destroy(_trafficVehicles[i]);
                    destroyed++;
                }
            }

            logger.Log(logTag, string.Format("Destroyed [{0}] of [{1}]", destroyed, count));

            if (ObjectUtil.IsNotNull(_trafficVehicles))
            {
                _trafficVehicles.Clear();
            }
            _trafficVehicles = null;
            if (ObjectUtil.IsNotNull(_BusStopList))
            {
                _BusStopList.Clear();
            }
            _BusStopList = null;
            _TrafficLightList = null;
            if (ObjectUtil.IsNotNull(_maxVehiclePerType))
            {
                _maxVehiclePerType.Clear();
            }
            _maxVehiclePerType = null;

            _deformableSurfaceTraffic.Finalize();
        }

        /// <summary>
        /// Places the first spawner car of the given type at the lane's start connector point,
        /// facing the lane's second point. First throws when no car of that type exists. This
        /// overload does not check whether the chosen car is already active.
        /// </summary>
        public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, int laneindex)
        {
            TSTrafficAI ai = _trafficSpawner.TrafficCars.First(item => item.myVehicleType == trafficentityType);

            Quaternion _rotation = Quaternion.LookRotation((_trafficNetworkManager.lanes[laneindex].points[1].point - _trafficNetworkManager.lanes[laneindex].conectorA).normalized);

            _trafficSpawner.AddCarAtPositionWithRotation((SMKTrafficAI)ai, _trafficNetworkManager.lanes[laneindex].conectorA, _rotation, laneindex, 0); 
        }

        /// <summary>
        /// Uses the same placement, but chooses only an inactive car of the type and returns it so
        /// the caller can track it.
        /// </summary>
        public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, int laneindex, out TSTrafficAI entity)
        {
            TSTrafficAI ai = _trafficSpawner.TrafficCars.First(item => item.myVehicleType == trafficentityType && !item.gameObject.activeInHierarchy);

            Quaternion _rotation = Quaternion.LookRotation((_trafficNetworkManager.lanes[laneindex].points[1].point - _trafficNetworkManager.lanes[laneindex].conectorA).normalized);

            _trafficSpawner.AddCarAtPositionWithRotation((SMKTrafficAI)ai, _trafficNetworkManager.lanes[laneindex].conectorA, _rotation, laneindex, 0);
            entity = ai;
        }

        /// <summary>
        /// Places an AI supplied by the caller at the lane start with the same facing. The AI must
        /// be an SMKTrafficAI, or the cast throws.
        /// </summary>
        public void SpawnTrafficEntity(TSTrafficAI vehicleAi, int laneindex)
        {
            Quaternion _rotation = Quaternion.LookRotation((_trafficNetworkManager.lanes[laneindex].points[1].point - _trafficNetworkManager.lanes[laneindex].conectorA).normalized);

            _trafficSpawner.AddCarAtPositionWithRotation((SMKTrafficAI)vehicleAi, _trafficNetworkManager.lanes[laneindex].conectorA, _rotation, laneindex, 0);
        }

        public void RegisterBusStop(IBusStop busStop)
        {
            // Each stop event goes to the service's subscribers of that moment, so subscribers
            // added later also hear stops registered earlier.
            busStop.OnBusStopEvent += (eventType, stop) => { if (OnBusStopEvent != null) OnBusStopEvent(eventType, stop); };
        }

        /// <summary>
        /// Counts readiness reports from the stops that InitializeBusStops found. When the last
        /// stop reports, every stop is emptied and the bus stop part of the ready count is
        /// complete. Because the test is an equality, the ready count moves only on the exact final
        /// report.
        /// </summary>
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

        /// <summary>
        /// Fills the stops locally first, then raises the local event, then sends the message to
        /// the server, which forwards it to the other instances.
        /// </summary>
        public void FillAllBusStops()
        {
            FillStops();

            if (ObjectUtil.IsNotNull(OnFillBusStops))
            {
                OnFillBusStops();
            }

            OnFillStops();
        }

        public void ReleaseAllBusStops()
        {
            ReleaseStops();

            if (ObjectUtil.IsNotNull(OnReleaseBusStops))
            {
                OnReleaseBusStops();
            }

            OnReleaseStops();
        }

        public IBusStop GetCurrentBusStop()
        {
            return null;
        }

        /// <summary>
        /// Removes all spawner cars and tells listeners that the traffic is gone.
        /// </summary>
        public void ClearTraffic()
        {
            _trafficSpawner.RemoveAllCars();
            if(null != OnTrafficCleared)
            {
                OnTrafficCleared();
            }
        }

        /// <summary>
        /// In Unity, Destroy takes effect at the end of the frame, so the child count and indices
        /// stay stable while the loop runs.
        /// </summary>
        public void ClearCrossingEntities()
        {
            for (int i = 0; i < _spawnedEntitiesContainer.transform.childCount; i++)
            {
                Destroy(_spawnedEntitiesContainer.transform.GetChild(i).gameObject);
            }
            if(null != OnCrossingEntityCleared)
            {
                OnCrossingEntityCleared();
            }
        }

        /// <summary>
        /// Sets the active car count from the spawner's total and the intensity. The count always
        /// starts from totalAmountOfCars rather than the current Amount, so repeated calls do not
        /// compound. Example: a total of 40 at intensity 0.25 gives RoundToInt(10) = 10. Intensity
        /// 1.5 is clamped to 1 and gives 40. A Testland scenario in any letter case gives 0. When
        /// the intensity is locked, an error is sent instead. Without a SCENARIO parameter nothing
        /// changes and no event fires.
        /// </summary>
        private void SetTrafficIntensity(float intensity)
        {
            if (TrafficIntensityLocked)
            {
                SendError();
                return;
            }

            string _trafficLevel;

            if (_contextService.CurrentExerciseParameteres.TryGetValue("SCENARIO", out _trafficLevel))
            {
                _trafficSpawner.Amount = (_trafficLevel.ToLower() == "testland" ? 0 : (Mathf.RoundToInt(_trafficSpawner.totalAmountOfCars * Mathf.Clamp(intensity, 0f, 1f))));

                // An intensity of zero also removes the cars already on the road and raises
                // OnTrafficCleared.
                if (Mathf.Approximately(intensity, 0))
                {
                    ClearTraffic();
                }

                if (null != OnTrafficIntensityChanged)
                {
                    OnTrafficIntensityChanged(intensity);
                }
            }
        }

        /// <summary>
        /// Places an accident ahead at the difficulty distance. The spawn goes ahead only when both
        /// a position and a rotation were found and the finder is within the spawn margin of its
        /// point. The prefab's target is recorded before NetSpawn so that the spawn callback can
        /// position the object.
        /// </summary>
        public void SpawnAccidentByDifficulty(TDifficulty diff)
        {
            Vector3? position; 
            Quaternion? rotation;

            GetPositionAndRotationInFrontOf(GetDistanceByDifficulty(diff), out position, out rotation);
            if (position != null && rotation != null && _playerFinder.CurrentDistanceToPoint <= _spawnDistanceMargin)
            {
                _netSpawningObjects[_trafficSpawner.CrashPrefab.name] = new TargetTransform(position.Value, rotation.Value);
                _spawnService.NetSpawn(_trafficSpawner.CrashPrefab, OnNetSpawn);

                if(null != OnSpawnAccident)
                {
                    OnSpawnAccident();
                }
            }
            else
            {
                SendError();
            }
        }

        /// <summary>
        /// The distance variant needs only a found position and rotation; it does not check the
        /// spawn margin.
        /// </summary>
        public void SpawnAccidentByDistance(float distance)
        {
            Vector3? position;
            Quaternion? rotation;

            GetPositionAndRotationInFrontOf(distance, out position, out rotation);
            if (position != null && rotation != null)
            {
                _netSpawningObjects[_trafficSpawner.CrashPrefab.name] = new TargetTransform(position.Value, rotation.Value);
                _spawnService.NetSpawn(_trafficSpawner.CrashPrefab, OnNetSpawn);

                if(null != OnSpawnAccident)
                {
                    OnSpawnAccident();
                }
            }
            else
            {
                SendError();
            }
        }

        /// <summary>
        /// Follows the same flow as the accident request, with the broken-car prefab and its own
        /// event.
        /// </summary>
        public void SpawnBrokenCarByDifficulty(TDifficulty diff)
        {
            Vector3? position;
            Quaternion? targetRot;

            GetPositionAndRotationInFrontOf(GetDistanceByDifficulty(diff), out position, out targetRot);
            if (position != null && targetRot != null && _playerFinder.CurrentDistanceToPoint <= _spawnDistanceMargin)
            {
                _netSpawningObjects[_trafficSpawner.BrokenCarPrefab.name] = new TargetTransform(position.Value, targetRot.Value);
                _spawnService.NetSpawn(_trafficSpawner.BrokenCarPrefab, OnNetSpawn);

                if(null != OnSpawnBrokenCar)
                {
                    OnSpawnBrokenCar();
                }
            }
            else
            {
                SendError();
            }
        }

        /// <summary>
        /// Takes a distance ahead chosen by the caller and keeps the spawn margin check.
        /// </summary>
        public void SpawnBrokenCarByDistance(float distance)
        {
            Vector3? position;
            Quaternion? rotation;

            GetPositionAndRotationInFrontOf(distance, out position, out rotation);
            if (position != null && rotation != null && _playerFinder.CurrentDistanceToPoint <= _spawnDistanceMargin)
            {
                _netSpawningObjects[_trafficSpawner.BrokenCarPrefab.name] = new TargetTransform(position.Value, rotation.Value);
                _spawnService.NetSpawn(_trafficSpawner.BrokenCarPrefab, OnNetSpawn);

                if(null != OnSpawnBrokenCar)
                {
                    OnSpawnBrokenCar();
                }
            }
            else
            {
                SendError();
            }
        }

        /// <summary>
        /// Spawns an emergency vehicle behind the user, measuring the distance from the rear of the
        /// whole combination. For a combination 12 long and a distance of 10, the search walks 22
        /// back from the player's point. The resulting target is kept in fields for
        /// OnEmergencySpawn. The factory request uses the Ambulance id whatever vType is, and vType
        /// goes only to OnVehicledSpawned.
        /// </summary>
        public void SpawnVehicleByDistance(TVehicleType vType = TVehicleType.car, float distance = 10f)
        {
            float vehicleLength = CalculateVehicleLength();
            float speed = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInKilometersPerHour();

            distance = vehicleLength + distance;
            this.GetPositionAndRotationBehind(distance, out _targetposition, out _targetrotation, out _pointindex, out _laneindex);
            {
                if (_targetposition != null && _targetrotation != null && _laneindex != null && _pointindex != null && _playerFinder.CurrentDistanceToPoint <= _spawnDistanceMargin)
                {
                    _trafficVehicleFactoryService.Create(TrafficVehicleInfo.Id.Ambulance, OnEmergencySpawn);

                    if(null != OnVehicledSpawned)
                    {
                        OnVehicledSpawned(vType);
                    }
                }
                else
                {
                    SendError();
                }
            }
        }

        public bool SpawnVehicleByTime(TVehicleType vType = TVehicleType.car, float time = 5f)
        {
            return false;
        }

        /// <summary>
        /// Spawns a crossing entity of the given type beside the lane ahead at the given distance,
        /// offset to the right by the default lateral distance of 5. This variant applies no spawn
        /// margin check and leaves the autodestroy time unchanged.
        /// </summary>
        public void SpawnCrossingEntityByDistance(TCrossingEntityType cType = TCrossingEntityType.pedestrian, float distance = 50f)
        {
            Vector3? position;
            Quaternion? rotation;

            GetPositionAndRotationCrossEntity(distance, out position, out rotation);
            if (position != null && rotation != null)
            {
                GameObject crossingEntity = _trafficSpawner.CrossingEntities.Find(item => item.GetComponent<CrossingEntityMovement>().Type == cType);
                _netSpawningObjects[crossingEntity.name] = new TargetTransform(position.Value, rotation.Value);
                _spawnService.NetSpawn(crossingEntity, OnNetSpawn);

                if(null != OnCrossingEntitySpawned)
                {
                    OnCrossingEntitySpawned(cType);
                }
            }
            else
            {
                SendError();
            }
        }

        /// <summary>
        /// Chooses both how far ahead and how far to the side the entity appears. The lateral
        /// distance is what the entity covers in the time the user needs to reach the spot, as
        /// computed in GetDistancesByDifficulty.
        /// </summary>
        public void SpawnCrossingEntityByDifficulty(TCrossingEntityType cType = TCrossingEntityType.pedestrian, TDifficulty diff = TDifficulty.Easy)
        {
            Vector3? position;
            Quaternion? rotation;

            GameObject crossingEntity = _trafficSpawner.CrossingEntities.Find(item => item.GetComponent<CrossingEntityMovement>().Type == cType);

            CrossingEntityMovement crossingEntityMovement = crossingEntity.GetComponent<CrossingEntityMovement>();
            Vector2 distances = GetDistancesByDifficulty(diff, crossingEntity.GetComponent<CrossingEntityMovement>());

            // Autodestroy_time is a static field, so this sets it for every crossing entity, and
            // it is set even when the spawn is then rejected. 3.6 × lateral / kmhSpeed is the
            // number of seconds needed to walk the lateral distance. Example: 3.125 at 5 km/h
            // gives 2.25 s, and 6 + 2.25 = 8.25, which the floor of 15 raises to 15.
            CrossingEntityMovement.Autodestroy_time = Mathf.Max(15f, 6f + (3.6f * distances.y) / crossingEntityMovement.kmhSpeed);

            GetPositionAndRotationCrossEntity(distances.x, out position, out rotation, distances.y);
            if (position != null && rotation != null && _playerFinder.CurrentDistanceToPoint <= _spawnDistanceMargin)
            {
                _netSpawningObjects[crossingEntity.name] = new TargetTransform(position.Value, rotation.Value);
                _spawnService.NetSpawn(crossingEntity, OnNetSpawn);

                if(null != OnCrossingEntitySpawned)
                {
                    OnCrossingEntitySpawned(cType);
                }
            }
            else
            {
                SendError();
            }
        }

        /// <summary>
        /// Returns the shared instance that lane changes update, not a copy.
        /// </summary>
        public LaneInfo CurrentLaneInfo()
        {
            return _currentLaneInfo;
        }

        #region Traffic Spawner Helpers

        /// <summary>
        /// Adds the reaction distance for 0.75 s at the current speed to the vehicle's theoretical
        /// braking distance, then scales the sum by difficulty. Example: 20 m/s and 30 m of braking
        /// give 15 + 30 = 45. Easy gives 67.5, Medium gives 54 and Hard gives 36. Any other
        /// difficulty value leaves it at 45.
        /// </summary>
        private float GetDistanceByDifficulty(TDifficulty diff)
        {
            float distance;

            IVehicleRigidbody rigidBody = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody;
            distance = (rigidBody.SpeedInMeterPerSecond() * 0.75f) + _vehicleService.MainVehicle.Dynamics.TheoricalBrakingDistanceInMeters();

            switch (diff)
            {
                case TDifficulty.Easy:
                    distance += distance * 0.5f;
                    break;
                case TDifficulty.Medium:
                    distance += distance * 0.2f;
                    break;
                case TDifficulty.Hard:
                    distance -= distance * 0.2f;
                    break;
            }

            return distance;
        }

        /// <summary>
        /// Returns (distance ahead, lateral distance). Example: user at 20 m/s, distance 45 and an
        /// entity at 5 km/h give a delay of 45 / 20 = 2.25 s. The entity speed is 5 × 10 / 36 ≈
        /// 1.39 m/s, so the lateral distance is about 3.125. The user speed is floored at 1 so that
        /// a stopped vehicle does not divide by zero; at rest the delay in seconds equals the
        /// distance.
        /// </summary>
        private Vector2 GetDistancesByDifficulty(TDifficulty diff, CrossingEntityMovement crossingEntity)
        {
            float minSpeed = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInMeterPerSecond();
            if(minSpeed <= 1f)
            {
                minSpeed = 1f;
            }


            float distance = GetDistanceByDifficulty(diff);

            float delay = distance / minSpeed;
            float speed = crossingEntity.kmhSpeed * 10f / 36f;
            float intermediaryDistance = speed * delay;

            return new Vector2(distance, intermediaryDistance);
        }

        /// <summary>
        /// Positive distances search ahead of the player's point. Zero or negative ones search
        /// behind and add the combination length; for example, −5 with a length of 12 searches 17
        /// back.
        /// </summary>
        public void GetPositionRelativeToUserVehicle(float distance, out Vector3? position, out Quaternion? rotation)
        {
            if (distance > 0f)
            {
                GetPositionAndRotationInFrontOf(distance, out position, out rotation);
            }
            else
            {
                float vehicleLength = CalculateVehicleLength();
                distance = vehicleLength + -distance;

                GetPositionAndRotationBehind(distance, out position, out rotation);
            }
        }

        /// <summary>
        /// Takes the combination length as the straight-line gap between the main vehicle's
        /// position and the last vehicle's position. OnVehicleReady must have run first.
        /// </summary>
        private float CalculateVehicleLength()
        {
            Vector3 carFront = _vehicleService.MainVehicle.Dynamics.VehicleTransform.Position;
            Vector3 carBack = _lastVehicleQuery.VehicleTransform.Position;

            float length = (carFront - carBack).magnitude;

            return length;
        }

        /// <summary>
        /// Returns the speed limit of the player's lane. It returns +∞ instead when the network or
        /// lanes are missing, when the finder's lane index is negative or greater than
        /// lanes.Length, or when the lane has the forbidden flag. The flag test shifts 1 by the
        /// numeric value of VehicleTypeForbidden, so a value n tests the bit worth 2^n.
        /// </summary>
        public float GetUserLaneSpeed()
        {
            float limit;
            int laneindex = _playerFinder.laneFound;
            if (_trafficNetworkManager == null || _trafficNetworkManager.lanes == null)
            {
                return float.PositiveInfinity;
            }
            if (laneindex < 0 || laneindex > _trafficNetworkManager.lanes.Length)
            {
                limit = float.PositiveInfinity;
            }
            else if (_trafficNetworkManager.lanes != null && ((_trafficNetworkManager.lanes[laneindex].vehicleType & (TSLaneInfo.VehicleType)(1 << (int)TSLaneInfo.VehicleType.VehicleTypeForbidden)) <= 0))
            {
                limit = _trafficNetworkManager.lanes[laneindex].maxSpeed;
            }
            else
            {
                limit = float.PositiveInfinity;
            }

            return limit;
        }

        #endregion

        #region MonoBehaviour's

        /// <summary>
        /// Zenject calls methods marked [Inject] after injecting fields, so the vehicle service is
        /// already set here. The ready callback captures the last vehicle, and the completed-spawn
        /// callback reinitializes the player finder.
        /// </summary>
        [Inject]
        private void Inject()
        {
            _vehicleService.SubscribeVehicleReady(OnVehicleReady);
            _vehicleService.OnCompletedSpawn += OnCompletedVehicleSpawned;
        }

        /// <summary>
        /// Removes the event subscriptions made in Inject and SetVehicleComponents. The null checks
        /// cover replay mode, where the finder and reserve points are never created.
        /// </summary>
        private void OnDestroy()
        {
            Destroy(_carsContainer);

            _vehicleService.OnCompletedSpawn -= OnCompletedVehicleSpawned;

            if (_playerFinder != null)
            {
                _playerFinder.LaneChanged -= OnPointChanged;
                _playerFinder.ForcedLaneUpdating -= OnLaneInfoForcedUpdating;
            }

            if (_playerReservePoints != null)
            {
                _playerReservePoints.StopConnectorFound -= OnStopConnectorFound;
                _playerReservePoints.TrafficLightFound -= OnTrafficLightFound;
            }

            StopAllCoroutines();
        }

        #endregion

        /// <summary>
        /// Asks the factory for each type's share of vehicles. Creation is asynchronous, and
        /// OnVehicleCreated starts the spawner once all of them have arrived.
        /// </summary>
        private void CreateTrafficVehicles()
        {
            _carsContainer = new GameObject("TrafficCarsContainer");
            _totalcars = CalculateTotalCars();
            for (int i = 0; i < _trafficSpawner.VehiclesIds.Count; i++)
            {
                int amount;
                _maxVehiclePerType.TryGetValue(_trafficSpawner.VehiclesIds[i].Id, out amount);
                for (int j = 0; j < amount; j++)
                {
                    _trafficVehicleFactoryService.Create(_trafficSpawner.VehiclesIds[i].Id, OnVehicleCreated);
                }
            }
            // With every share floored to 0 no vehicle is asked for and no callback comes, so the
            // spawner starts here with the empty list.
            if (_totalcars == 0)
            {
                InitSpawner();
            }
        }

        /// <summary>
        /// Rebuilds the per-type table on each call. Each share is floored, so the total can fall
        /// short of Amount: Amount 30 with proportions 50, 30 and 20 gives 15 + 9 + 6 = 30, but
        /// Amount 7 with 50 and 50 gives 3 + 3 = 6. Add throws if two entries share an Id.
        /// </summary>
        private int CalculateTotalCars()
        {
            _maxVehiclePerType = new Dictionary<TrafficVehicleInfo.Id, int>();
            int total = 0;
            for (int i = 0; i < _trafficSpawner.VehiclesIds.Count; i++)
            {
                var amount = Mathf.FloorToInt((_trafficSpawner.Amount * _trafficSpawner.VehiclesIds[i].Proportion / 100f));
                _maxVehiclePerType.Add(_trafficSpawner.VehiclesIds[i].Id, amount);
                total += amount;
            }

            return total;
        }

        /// <summary>
        /// Simulation mode runs traffic and is the source of light states.
        /// </summary>
        private bool IsProductWithTraffic()
        {
            return simMode.IsSimulationMode();
        }

        /// <summary>
        /// Changes the local stops only; it raises no event and sends no message.
        /// </summary>
        private void FillStops()
        {
            foreach (var item in _BusStopList)
            {
                item.FillBusStop();
            }
        }

        private void ReleaseStops()
        {
            foreach (var item in _BusStopList)
            {
                item.EmptyBusStop();
            }
        }

        /// <summary>
        /// Passes this service to each stop found in the scene, and the stops report back through
        /// BusStopReady. When there are no stops, the bus stop part counts as complete at once.
        /// </summary>
        private void InitializeBusStops()
        {
            _BusStopList = new List<IBusStop>(GameObject.FindObjectsOfType<BusStop>());
            if (_BusStopList.Count > 0)
            {
                foreach (BusStop item in _BusStopList)
                {
                    item.InitializeBusStop(this);
                }
            }
            else
            {
                systemsInitialized++;
                CheckServiceInitialized();
            }
        }

        /// <summary>
        /// Pairs each logic light with the graphic light whose ID equals its _id. A logic light
        /// without a match is left uninitialized, and Dictionary.Add throws on duplicate graphic
        /// IDs.
        /// </summary>
        private void InitializeTrafficLights()
        {
            _TrafficLightList = GameObject.FindObjectsOfType<LogicTrafficLight>();
            GraphicTrafficLight[] graphicTL = FindObjectsOfType<GraphicTrafficLight>();
            var graphicTrafficLightDict = new Dictionary<int, GraphicTrafficLight>();
            for (int i = 0; i < graphicTL.Length; i++)
            {
                graphicTrafficLightDict.Add(graphicTL[i].ID, graphicTL[i]);
            }
            GraphicTrafficLight value;
            for (int i = 0; i < _TrafficLightList.Length; i++)
            {
                if (graphicTrafficLightDict.TryGetValue(_TrafficLightList[i]._id, out value))
                {
                    _TrafficLightList[i].InitializeTrafficLight(value);
                }
            }
            // El cliente tiene que saber en que posición está colocado el semáforo
            TSTrafficLight[] _tsTrafficLight = GameObject.FindObjectsOfType<TSTrafficLight>();
            for (int i = 0; i < _tsTrafficLight.Length; i++)
            {
                _tsTrafficLight[i].Initialize();
            }
            graphicTL = null;
            graphicTrafficLightDict.Clear();
            graphicTrafficLightDict = null;
        }

        /// <summary>
        /// Starts the spawner with the pooled vehicles, possibly an empty list, instead of letting
        /// it start on its own, and counts the spawner part toward readiness.
        /// </summary>
        private void InitSpawner()
        {
            _trafficSpawner.initializeOnStart = false;
            _trafficSpawner.InitializeMe(_trafficVehicles);
            systemsInitialized++;
            CheckServiceInitialized();
        }

        /// <summary>
        /// The test is an equality rather than at-least, so OnServiceReady fires on the exact step
        /// that reaches the target.
        /// </summary>
        private void CheckServiceInitialized()
        {
            if (systemsInitialized == systemsToInitialize)
            {
                IsServiceReady = true;
                if (OnServiceReady != null)
                {
                    OnServiceReady(this);
                }
            }
        }

        /// <summary>
        /// Attaches a bounds collider to the user's cabin and one to each trailer, then parents the
        /// spawner and player finder to the main vehicle and subscribes to finder and reserve-point
        /// events. The cabin is turned to identity rotation while its bounds are taken and is then
        /// restored. The collider is thus built in the cabin's own axes and then turned to match
        /// it.
        /// </summary>
        private void SetVehicleComponents()
        {
            var encapsule = _encapsuleColliderFactory.Create();
            _playerFinder = _playerFinderFactory.Create();
            _playerReservePoints = _playerFinder.gameObject.GetComponent<SMKPlayerReservePoints>();

            // El Collider debe ser colocado en el centro del vehiculo completo y en la rotación de la cabina
            encapsule.gameObject.transform.position = Vector3.zero;
            encapsule.gameObject.transform.rotation = Quaternion.identity;
            _vehicleService.MainVehicle.AddChild(encapsule.transform);
            var cabin = _vehicleService.MainVehicle.GetComponentInVehicle<VehiclePhysics.VehicleBase>();
            Quaternion _oldrot = cabin.transform.rotation;
            cabin.transform.rotation = Quaternion.identity;
            encapsule.AddChildBoundsCollider(cabin.gameObject, true);
            cabin.transform.rotation = _oldrot;
            encapsule.gameObject.transform.rotation = cabin.transform.rotation;


            // Repeats the collider procedure for every trailer, using each trailer's vehicle
            // controller.
            for (int i = 0; i < _vehicleService.Trailers.Length; i++)
            {
                var encapsuleTrailer = _encapsuleColliderFactory.Create();
                // El Collider debe ser colocado en el centro del vehiculo completo y en la rotación de la cabina
                encapsuleTrailer.gameObject.transform.position = Vector3.zero;
                encapsuleTrailer.gameObject.transform.rotation = Quaternion.identity;
                _vehicleService.Trailers[i].AddChild(encapsuleTrailer.transform);
                var trailer = _vehicleService.Trailers[i].GetComponentInVehicle<VPVehicleController>();
                Quaternion _oldtrailerRot = trailer.transform.rotation;
                trailer.transform.rotation = Quaternion.identity;
                encapsuleTrailer.AddChildBoundsCollider(trailer.gameObject, true);
                trailer.transform.rotation = _oldtrailerRot;
                encapsuleTrailer.gameObject.transform.rotation = trailer.transform.rotation;
            }


            _trafficSpawner.transform.position = Vector3.zero;
            _vehicleService.MainVehicle.AddChild(_trafficSpawner.transform);


            _playerFinder.transform.position = Vector3.zero;
            _vehicleService.MainVehicle.AddChild(_playerFinder.transform);
            _playerFinder.LaneChanged += OnPointChanged;
            _playerFinder.ForcedLaneUpdating += OnLaneInfoForcedUpdating;


            _playerReservePoints.StopConnectorFound += OnStopConnectorFound;
            _playerReservePoints.TrafficLightFound += OnTrafficLightFound;

            // Starts the once-per-second scan for a vehicle behind the user. The lane network and
            // the finder it reads are both set by this point.
            StartCoroutine(FindVehicleBehind());
        }

        /// <summary>
        /// Refreshes the shared lane info and raises UpdatedLaneInfo. When nobody is subscribed,
        /// the lane info is not refreshed at all. A connector index of −1 means the finder is on
        /// the lane itself.
        /// </summary>
        private void OnLaneInfoForcedUpdating(LaneChangedEventArgs obj)
        {
            if (UpdatedLaneInfo != null)
            {
                _currentLaneInfo.Id = obj.Lane;
                _currentLaneInfo.Lane = _trafficNetworkManager.lanes[obj.Lane];
                _currentLaneInfo.LaneDirection = obj.LaneDirection;
                _currentLaneInfo.AllowedVehicleTypes = GetVehicleTypesFromLaneInfo(_currentLaneInfo.Lane);
                _currentLaneInfo.Connector = obj.Connector != -1 ? _trafficNetworkManager.lanes[obj.Lane].connectors[obj.Connector] : null;
                UpdatedLaneInfo(_currentLaneInfo);
            }
        }

        private void OnYieldConnectorFound(object sender, YieldConnectorEventArgs yieldConnectorEventArgs)
        {
        }

        /// <summary>
        /// Forwards a traffic light that the reserve points found ahead as TrafficLightWatched.
        /// </summary>
        private void OnTrafficLightFound(object sender, TrafficLightEventArgs trafficLightEventArgs)
        {
            if (TrafficLightWatched != null)
            {
                TrafficLightWatched(trafficLightEventArgs.TrafficLight);
            }
        }

        private void OnStopConnectorFound(object sender, StopConnectorEventArgs stopConnectorEventArgs)
        {
            if (StopWatched != null)
            {
                StopWatched(stopConnectorEventArgs.Point);
            }
        }

        /// <summary>
        /// Runs on every node change the finder reports. The point comes from the connector when
        /// one is active and from the lane otherwise. The shared lane info is refreshed and
        /// NewNodeReached is raised before the priority and crossing checks, so listeners see the
        /// new lane first.
        /// </summary>
        private void OnPointChanged(object sender, LaneChangedEventArgs laneChangedEventArgs)
        {
            TSPoints _pointsinfo = laneChangedEventArgs.Connector != -1 ? _trafficNetworkManager.lanes[laneChangedEventArgs.Lane].connectors[laneChangedEventArgs.Connector].points[laneChangedEventArgs.Point] : _trafficNetworkManager.lanes[laneChangedEventArgs.Lane].points[laneChangedEventArgs.Point];
            TSLaneConnector _previousConnectorInfo = laneChangedEventArgs.PreviousConnector != -1 ? _trafficNetworkManager.lanes[laneChangedEventArgs.PreviousLane].connectors[laneChangedEventArgs.PreviousConnector] : null;

            _currentLaneInfo.Id = laneChangedEventArgs.Lane;
            _currentLaneInfo.Lane = _trafficNetworkManager.lanes[laneChangedEventArgs.Lane];
            _currentLaneInfo.LaneDirection = laneChangedEventArgs.LaneDirection;
            _currentLaneInfo.AllowedVehicleTypes = GetVehicleTypesFromLaneInfo(_currentLaneInfo.Lane);
            _currentLaneInfo.Connector = laneChangedEventArgs.Connector != -1 ? _trafficNetworkManager.lanes[laneChangedEventArgs.Lane].connectors[laneChangedEventArgs.Connector] : null;


            OnNewNodeReached(_currentLaneInfo);

            // Handles a point reserved by another car. If the user moved from a connector onto one
            // of higher priority, PlacedInPriorityNode fires. In every such case the reserve
            // points are allowed to reserve again after priority.
            if (_pointsinfo.reservationID != 0 && _pointsinfo.reservationID != _playerReservePoints.Id && _pointsinfo.carwhoReserved != null)
            {
                // Se le ha ganado al otro vehículo en la prioridad
                if (_previousConnectorInfo != null && _currentLaneInfo.Connector != null && PlacedInPriorityNode != null)
                {
                    if (_currentLaneInfo.Connector.priority > _previousConnectorInfo.priority)
                    {
                        PlacedInPriorityNode(_pointsinfo);
                    }
                }
                _playerReservePoints.AllowedReserveAfterPriority = true;
            }

            // On a connector, point 1 counts as crossing the light or stop, and the last point
            // counts as finishing it; point 0 raises nothing. With only two points, point 1 is
            // both, and the crossing branch wins.
            if (laneChangedEventArgs.Connector != -1)
            {
                if (_trafficNetworkManager.lanes[laneChangedEventArgs.Lane].connectors[laneChangedEventArgs.Connector].connectorReservedByTrafficLight)
                {
                    if (laneChangedEventArgs.Point == 1)
                    {
                        if (TrafficLightCrossed != null)
                        {
                            TrafficLightCrossed(_trafficNetworkManager.lanes[laneChangedEventArgs.Lane].trafficLight);
                        }
                    }
                    else if ((_trafficNetworkManager.lanes[laneChangedEventArgs.Lane].connectors[laneChangedEventArgs.Connector].points.Length - 1) == laneChangedEventArgs.Point)
                    {
                        if (TrafficLightFinished != null)
                        {
                            TrafficLightFinished(_trafficNetworkManager.lanes[laneChangedEventArgs.Lane].trafficLight);
                        }
                    }
                }
                if (_trafficNetworkManager.lanes[laneChangedEventArgs.Lane].connectors[laneChangedEventArgs.Connector].userForcedStop)
                {
                    if (laneChangedEventArgs.Point == 1)
                    {
                        if (StopCrossed != null)
                        {
                            StopCrossed(_trafficNetworkManager.lanes[laneChangedEventArgs.Lane].connectors[laneChangedEventArgs.Connector].points[laneChangedEventArgs.Point]);
                        }
                    }
                    else if ((_trafficNetworkManager.lanes[laneChangedEventArgs.Lane].connectors[laneChangedEventArgs.Connector].points.Length - 1) == laneChangedEventArgs.Point)
                    {
                        if (StopFinished != null)
                        {
                            StopFinished(_trafficNetworkManager.lanes[laneChangedEventArgs.Lane].connectors[laneChangedEventArgs.Connector].points[laneChangedEventArgs.Point]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Once the user's vehicle has spawned or respawned, the finder is bound to the lane
        /// network and reset.
        /// </summary>
        private void OnCompletedVehicleSpawned()
        {
            if (_playerFinder != null)
            {
                _playerFinder.Initialize(_trafficNetworkManager);
                _playerFinder.VehicleRespawn();
            }
        }

        private void OnVehicleReady()
        {
            _lastVehicleQuery = _vehicleService.LastVehicle.Dynamics;
        }

        /// <summary>
        /// Pooled vehicles stay inactive under the cars container until the spawner places them.
        /// </summary>
        private void OnVehicleCreated(GameObject vehicle)
        {
            vehicle.SetActive(false);
            vehicle.transform.parent = _carsContainer.transform;
            _trafficVehicles.Add(vehicle);
            var particle = vehicle.GetComponentInChildren<TrafficParticleEmmiter>();
            if (particle != null)
            {
                particle.Initialize();
            }

            // The spawner starts only once every requested vehicle has arrived.
            if (_totalcars == _trafficVehicles.Count)
            {
                InitSpawner();
            }
        }

        /// <summary>
        /// Objects whose name, without the clone suffix, has no pending target are destroyed again.
        /// Matching objects get the recorded pose and go under the spawned-entities container, so
        /// ClearCrossingEntities removes them.
        /// </summary>
        private void OnNetSpawn(GameObject gameObject)
        {
            if (!_netSpawningObjects.ContainsKey(StringUtils.RemoveCloneSuffix(gameObject.name)))
            {
                _spawnService.Destroy(gameObject);
                return;
            }

            TargetTransform target = _netSpawningObjects[StringUtils.RemoveCloneSuffix(gameObject.name)];
            gameObject.transform.position = target.position;
            gameObject.transform.rotation = target.rotation;

            gameObject.transform.parent = _spawnedEntitiesContainer.transform;
        }

        /// <summary>
        /// Places the factory-built ambulance at the target that SpawnVehicleByDistance stored,
        /// telling the spawner the lane and point index. The object stays inactive during placement
        /// and is activated afterwards. Its emergency lights, particle emitter and every audio
        /// source on it and its children are then turned on.
        /// </summary>
        private void OnEmergencySpawn(GameObject gameObject)
        {
            gameObject.SetActive(false);
            _trafficSpawner.AddCarAtPositionWithRotation(gameObject.GetComponent<SMKTrafficAI>(), _targetposition.Value, _targetrotation.Value, _laneindex.Value, _pointindex.Value);
            gameObject.transform.parent = _spawnedEntitiesContainer.transform;
            gameObject.SetActive(true);
            gameObject.GetComponent<EmergencyCarLightsController>().enabled = true;

            gameObject.GetComponent<TrafficParticleEmmiter>().Initialize();

            var sirens = gameObject.GetComponentsInChildren<AudioSource>();
            foreach (var item in sirens)
            {
                item.enabled = true;
            }
        }

     

        /// <summary>
        /// Copying the delegate before the null test means an unsubscribe between the test and the
        /// call cannot cause a null invocation.
        /// </summary>
        protected virtual void OnNewNodeReached(LaneInfo laneInfo)
        {
            var handler = NewNodeReached;
            if (handler != null) handler(laneInfo);
        }

        /// <summary>
        /// Lists each enum value for which EnumUtils.HasValue reports that the lane's vehicleType
        /// holds it.
        /// </summary>
        private List<TSLaneInfo.VehicleType> GetVehicleTypesFromLaneInfo(TSLaneInfo lane)
        {
            Array fullList = Enum.GetValues(typeof(TSLaneInfo.VehicleType));
            List<TSLaneInfo.VehicleType> res = new List<TSLaneInfo.VehicleType>();
            for (int i = 0; i < fullList.Length; i++)
            {
                if (EnumUtils.HasValue(lane.vehicleType, fullList.GetValue(i)))
                {
                    res.Add((TSLaneInfo.VehicleType)fullList.GetValue(i));
                }
            }

            return res;
        }

        #region Helpers

        /// <summary>
        /// Position-only form of GetPositionAndRotationInFrontOf. It lands on the first lane point
        /// at or past the distance, crosses lane ends through the first Straight connector, and
        /// returns null where no such connector exists.
        /// </summary>
        private Vector3? GetPositionInFrontOfCar(float distance)
        {
            int lane = _playerFinder.laneFound;
            int index = _playerFinder.pointFound;

            float nodesDistance = 0f;

            while (nodesDistance < distance)
            {
                if (lane < _trafficNetworkManager.lanes.Length && index < _trafficNetworkManager.lanes[lane].points.Length - 1)
                {
                    Vector3 aux = (_trafficNetworkManager.lanes[lane].points[index + 1].point - _trafficNetworkManager.lanes[lane].points[index].point);
                    nodesDistance += aux.magnitude;
                    index++;
                }
                else if (index == _trafficNetworkManager.lanes[lane].points.Length - 1)
                {
                    for (int i = 0; i < _trafficNetworkManager.lanes[lane].connectors.Length; i++)
                    {
                        if (_trafficNetworkManager.lanes[lane].connectors[i].direction == TSLaneConnector.Direction.Straight)
                        {
                            lane = _trafficNetworkManager.lanes[lane].connectors[i].nextLane;
                            index = 0;
                            break;
                        }
                    }

                    if (index != 0)
                    {
                        return null;
                    }
                }
            }

            return _trafficNetworkManager.lanes[lane].points[index].point;
        }

        /// <summary>
        /// Position-only form of the backward search. It stays on the current lane and returns null
        /// when it runs out of points.
        /// </summary>
        private Vector3? GetPositionBehindCar(float distance)
        {
            int lane = _playerFinder.laneFound;
            int index = _playerFinder.pointFound;

            float nodesDistance = 0f;

            while (nodesDistance < distance)
            {
                if (lane < _trafficNetworkManager.lanes.Length && index > 1)
                {
                    Vector3 aux = _trafficNetworkManager.lanes[lane].points[index].point - _trafficNetworkManager.lanes[lane].points[index - 1].point;
                    nodesDistance += aux.magnitude;
                    index--;
                }
                else
                {
                    return null;
                }
            }

            return _trafficNetworkManager.lanes[lane].points[index].point;
        }

        /// <summary>
        /// Walks forward from the player's point, adding segment lengths until the total reaches
        /// the distance, and returns that node rather than an interpolated point. Example: with
        /// segments 10 long, a distance of 25 gives the node three points ahead (total 30). At a
        /// lane's last point the walk continues from point 0 of the first Straight connector's next
        /// lane. With no such connector both outputs stay null. The rotation faces along the last
        /// segment walked.
        /// </summary>
        private void GetPositionAndRotationInFrontOf(float distance, out Vector3? position, out Quaternion? rotation)
        {
            int lane = _playerFinder.laneFound;
            int index = _playerFinder.pointFound;

            position = null;
            rotation = null;

            Vector3 aux = Vector3.zero;
            float nodesDistance = 0f;
            while (nodesDistance < distance)
            {
                if (lane < _trafficNetworkManager.lanes.Length && index < _trafficNetworkManager.lanes[lane].points.Length - 1)
                {
                    aux = (_trafficNetworkManager.lanes[lane].points[index + 1].point - _trafficNetworkManager.lanes[lane].points[index].point);
                    nodesDistance += aux.magnitude;
                    index++;
                }
                else if (index == _trafficNetworkManager.lanes[lane].points.Length - 1)
                {
                    for (int i = 0; i < _trafficNetworkManager.lanes[lane].connectors.Length; i++)
                    {
                        if (_trafficNetworkManager.lanes[lane].connectors[i].direction == TSLaneConnector.Direction.Straight)
                        {
                            lane = _trafficNetworkManager.lanes[lane].connectors[i].nextLane;
                            index = 0;
                            break;
                        }
                    }

                    if (index != 0)
                    {
                        return;
                    }
                }
            }

            position = _trafficNetworkManager.lanes[lane].points[index].point;
            rotation = Quaternion.LookRotation(aux.normalized);
        }

        /// <summary>
        /// Walks backward from the player's point on the same lane. It steps only while index &gt;
        /// 1, so it never lands on point 0. Example: from point 4 with segments 10 long, a distance
        /// of 25 stops at point 1 (total 30). A distance of 35 would need to pass point 1, so both
        /// outputs stay null. The rotation follows the last segment walked, in the lane's direction
        /// of travel.
        /// </summary>
        private void GetPositionAndRotationBehind(float distance, out Vector3? position, out Quaternion? rotation)
        {
            int lane = _playerFinder.laneFound;
            int index = _playerFinder.pointFound;

            float nodesDistance = 0f;
            Vector3 aux = Vector3.zero;

            position = null;
            rotation = null;

            while (nodesDistance < distance)
            {
                if (lane < _trafficNetworkManager.lanes.Length && index > 1)
                {
                    aux = _trafficNetworkManager.lanes[lane].points[index].point - _trafficNetworkManager.lanes[lane].points[index - 1].point;
                    nodesDistance += aux.magnitude;
                    index--;
                }
                else
                {
                    return;
                }
            }

            position = _trafficNetworkManager.lanes[lane].points[index].point;
            rotation = Quaternion.LookRotation(aux.normalized);
        }

        /// <summary>
        /// Performs the same walk and also returns the lane and a point index for the spawner. In
        /// the 25-back example the node is point 1 and the returned point index is 2.
        /// </summary>
        private void GetPositionAndRotationBehind(float distance, out Vector3? position, out Quaternion? rotation, out int? pointindex, out int? laneindex)
        {
            int lane = _playerFinder.laneFound;
            int index = _playerFinder.pointFound;

            float nodesDistance = 0f;
            Vector3 aux = Vector3.zero;

            position = null;
            rotation = null;
            pointindex = null;
            laneindex = null;

            while (nodesDistance < distance)
            {
                if (lane < _trafficNetworkManager.lanes.Length && index > 1)
                {
                    aux = _trafficNetworkManager.lanes[lane].points[index].point - _trafficNetworkManager.lanes[lane].points[index - 1].point;
                    nodesDistance += aux.magnitude;
                    index--;
                }
                else
                {
                    return;
                }
            }

            position = _trafficNetworkManager.lanes[lane].points[index].point;
            rotation = Quaternion.LookRotation(aux.normalized);
            laneindex = lane;
            // Porque el primer punto ni se mira
            pointindex = index + 1;
        }

        /// <summary>
        /// Finds a spot ahead at the distance, interpolated inside a segment, then offsets it
        /// sideways; nothing is found while the player is on a connector. Example: with segments 10
        /// long and a distance of 25, the total reaches 20 after two segments and the third would
        /// end past 25, so the spot is 5 along the third segment. The offset uses Cross(up,
        /// segment), which in Unity's axes points right of travel, and the entity faces left across
        /// the lane.
        /// </summary>
        private void GetPositionAndRotationCrossEntity(float distance, out Vector3? position, out Quaternion? rotation, float lateraldistance = 5f)
        {
            int lane = _playerFinder.laneFound;
            int index = _playerFinder.pointFound;

            position = null;
            rotation = null;

            Vector3 finalpoint = Vector3.zero;

            Vector3 aux = Vector3.zero;
            float nodesDistance = 0f;
            float auxrestdist = 0f;

            if (_playerFinder.connectorFound != -1)
            {
                return;
            }

            while (nodesDistance <= distance)
            {
                if (lane < _trafficNetworkManager.lanes.Length && index < _trafficNetworkManager.lanes[lane].points.Length - 1)
                {
                    aux = (_trafficNetworkManager.lanes[lane].points[index + 1].point - _trafficNetworkManager.lanes[lane].points[index].point);

                    if (distance <= nodesDistance + aux.magnitude)
                    {
                        auxrestdist = distance - nodesDistance;
                        finalpoint = _trafficNetworkManager.lanes[lane].points[index].point + (aux.normalized * (auxrestdist));
                        break;
                    }

                    nodesDistance += aux.magnitude;
                    index++;
                }
                else if (index == _trafficNetworkManager.lanes[lane].points.Length - 1)
                {

                    for (int i = 0; i < _trafficNetworkManager.lanes[lane].connectors.Length; i++)
                    {
                        if (_trafficNetworkManager.lanes[lane].connectors[i].direction == TSLaneConnector.Direction.Straight)
                        {
                            lane = _trafficNetworkManager.lanes[lane].connectors[i].nextLane;
                            index = 0;
                            break;
                        }
                    }

                    if (index != 0)
                    {
                        return;
                    }
                }
            }

            Vector3 rightDirection = Vector3.Cross(Vector3.up, aux).normalized;

            //Comprobamos si el punto de generación está enfrente o detrás del vehiculo del usuario
            Vector3 vehicForward = _vehicleService.MainVehicle.Dynamics.VehicleTransform.Forward;
            Vector3 vehiclePos = _vehicleService.MainVehicle.Dynamics.VehicleTransform.Position;
            Vector3 posToVehic = _trafficNetworkManager.lanes[_playerFinder.laneFound].points[_playerFinder.pointFound].point - vehiclePos;
            // The dot product uses the unnormalized vector, so the −0.3 threshold scales with how
            // far the finder's point is from the vehicle. When that point is behind the vehicle,
            // the spot is pushed forward by the finder's current distance to it.
            if (Vector3.Dot(posToVehic, vehicForward) < -0.3f)
            {
                finalpoint += aux.normalized * (_playerFinder.CurrentDistanceToPoint);
            }

            position = finalpoint + rightDirection * lateraldistance;
            rotation = Quaternion.LookRotation(rightDirection * -1);
        }

        /// <summary>
        /// Scales the spawner amount by the exercise's TRAFFIC_INTENSITY, starting from the current
        /// Amount: Amount 30 with "0.5" gives 15. Testland and Warehouse scenarios, in any letter
        /// case, give 0. Both parameters must be present or Amount stays as it is, and a value that
        /// is not a number makes float.Parse throw.
        /// </summary>
        private void SetTrafficIntensity()
        {
            string t, l;
            if (_contextService.CurrentExerciseParameteres.TryGetValue("TRAFFIC_INTENSITY", out t)
            && _contextService.CurrentExerciseParameteres.TryGetValue("SCENARIO", out l))
            {
                // float.Parse uses the invariant culture, so "0.5" reads the same whatever the
                // machine's decimal separator is.
                _trafficSpawner.Amount = l.ToLower() == "testland" || l.ToLower() == "warehouse" ? 0
                    : Mathf.RoundToInt(_trafficSpawner.Amount * float.Parse(t, System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        #endregion

        /// <summary>
        /// Once a second, looks back along the player's lane for the nearest point reserved by a
        /// car, walking toward point 0 and adding segment lengths. The first reserved point raises
        /// VehicleBehind with that car's type, speed, size, current point and the distance, flagged
        /// as an emergency car when it has the Emergency tag. Otherwise the walk stops after the
        /// first point at 10 or more. Example: with segments 4 long, points are checked at 4, 8 and
        /// 12, and then the walk stops.
        /// </summary>
        private IEnumerator FindVehicleBehind()
        {
            TSLaneConnector connectorinfo = null;
            TSPoints pointsinfo = null;
            TSPoints previouspointinfo = null;

            while (true)
            {
                previouspointinfo = null;
                int currentlaneindex = _playerFinder.laneFound;
                int currentpointindex = _playerFinder.pointFound;
                int currentconnectorindex = _playerFinder.connectorFound;

                var laneInfo = _trafficNetworkManager.lanes[currentlaneindex];
                if (currentconnectorindex != -1)
                {
                    connectorinfo = _trafficNetworkManager.lanes[currentlaneindex].connectors[currentconnectorindex];
                    pointsinfo = _trafficNetworkManager.lanes[currentlaneindex].connectors[currentconnectorindex].points[currentpointindex];
                }
                else
                {
                    pointsinfo = _trafficNetworkManager.lanes[currentlaneindex].points[currentpointindex];
                }

                if (currentpointindex > 0 && _trafficNetworkManager.lanes.Length > currentlaneindex && _trafficNetworkManager.lanes[currentlaneindex].points.Length > currentpointindex - 1)
                {
                    previouspointinfo = _trafficNetworkManager.lanes[currentlaneindex].points[currentpointindex - 1];
                }

                float distance = 0;
                for (int i = currentpointindex; i > 0; i--)
                {
                    if (_trafficNetworkManager.lanes[currentlaneindex].points.Length > i - 1)
                    {
                        previouspointinfo = _trafficNetworkManager.lanes[currentlaneindex].points[i - 1];
                        if (_trafficNetworkManager.lanes.Length > currentlaneindex && _trafficNetworkManager.lanes[currentlaneindex].points.Length > i)
                        {
                            distance += (_trafficNetworkManager.lanes[currentlaneindex].points[i].point - previouspointinfo.point).magnitude;
                            if (previouspointinfo != null && previouspointinfo.carwhoReserved != null)
                            {
                                var vehAi = previouspointinfo.carwhoReserved;
                                var data = new VehicleAroundEventsArg(new TrafficVehicleData(vehAi.myVehicleType, vehAi.CarSpeed, vehAi.carDepth, vehAi.carHeight), distance, vehAi.currenPoint, false);
                                if (vehAi.GetComponent<MultiTag>() != null && vehAi.gameObject.HasTag(Tags.Emergency))
                                {
                                    data.IsEmergencyCar = true;
                                }
                                if (VehicleBehind != null)
                                {
                                    VehicleBehind(data);
                                }
                                break;
                            }
                            else if (distance >= 10f)
                                break;
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                yield return new WaitForSeconds(1f);
            }
        }

        /// <summary>
        /// Returns the first connector of the origin lane whose next lane is the same object as
        /// endLane, or null when none leads there.
        /// </summary>
        public TSLaneConnector GetConnectorBetweenLanes(TSLaneInfo originLane, TSLaneInfo endLane)
        {
            for (int i = 0; i < originLane.connectors.Length; i++)
            {
                var connIndex = originLane.connectors[i].nextLane;
                if (_trafficNetworkManager.lanes[connIndex] == endLane)
                {
                    return originLane.connectors[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Pose recorded for a pending network spawn. The lane and point indexes default to −1, and
        /// the callers here pass only the pose.
        /// </summary>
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

        /// <summary>
        /// Zenject factories whose Create builds the instance through the container.
        /// </summary>
        public class ColliderFactory : Factory<EncapsulateColliderUtility>
        {
        }

        public class PlayerFinderFactory : Factory<SMKTrafficPlayerFinder>
        {
        }
    }
}
