using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.platform.installers;
using Assets.tellador.platform.DeformableMeshes;
using SimulatorRelease_Asset.Assets.Scripts.ClassScripts;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Network.Messages;
using TellaDor.SimulatorModes;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDatabase;
using VehicleDynamics;
using VehicleFactory;
using Xunit;
using Zenject;
using static Simulator.Tests.GuiServiceTests;
using Object = UnityEngine.Object;

namespace Simulator.Tests
{
    /// <summary>
    /// Traffic (J16) and mining (J19) in a scene composed as the program joins them: the vehicle
    /// installers with the user truck, the instructor's input proxies, the mining installer of the
    /// MQ product, the spawn service over the bundle service, the traffic vehicle factory and the
    /// traffic service over the scenery's lane network.
    /// </summary>
    [Collection("Unity")]
    public class TrafficMiningTests : IDisposable
    {
        public void Dispose()
        {
            SMKMonoInstaller.Configuration = null;
            SMKMonoInstaller.SimMode = null;
        }

        #region Scene

        /// <summary>
        /// What the rest of the scene hands the traffic and mining services beside the global
        /// services: the bundle service (begun behind its check), the network (not connected), the
        /// environment (not ready) and the instructor's buttons.
        /// </summary>
        private class SceneBindings : MonoInstaller
        {
            public Transform camera;
            public readonly HashSet<int> buttonsDown = new HashSet<int>();
            public readonly Dictionary<int, float> axes = new Dictionary<int, float>();
            public readonly Dictionary<int, Action<InputEventData>> buttonPressedHandlers = new Dictionary<int, Action<InputEventData>>();
            public readonly List<(NetMessageType, BaseNetMessage)> sentToServer = new List<(NetMessageType, BaseNetMessage)>();
            public readonly List<NetError> errorsSent = new List<NetError>();
            public readonly Dictionary<NetMessageType, Delegate> clientHandlers = new Dictionary<NetMessageType, Delegate>();

            public override void InstallBindings()
            {
                BundleCheck.Bind(Container);
                Container.Bind<INetworkService>().FromInstance(Fake<INetworkService>.With());
                Container.Bind<INetworkMessageService>().FromInstance(Fake<INetworkMessageService>.With(
                    ("ClientSendMessageToServer", a => { sentToServer.Add(((NetMessageType)a[0], a.Length > 1 ? (BaseNetMessage)a[1] : null)); return null; }),
                    ("ClientSendErrorMessage", a => { errorsSent.Add((NetError)a[0]); return null; }),
                    ("RegisterClientMessageHandler", a => { clientHandlers[(NetMessageType)a[0]] = (Delegate)a[1]; return null; })));
                Container.Bind<IEnvironmentService>().FromInstance(Fake<IEnvironmentService>.With());
                Container.Bind<IEnvironmentComponents>().FromInstance(Fake<IEnvironmentComponents>.With());
                Container.Bind<IAWSCameraService>().FromInstance(Fake<IAWSCameraService>.With(("get_MainCamera", a => camera)));
                Container.Bind<IInputService>().FromInstance(Fake<IInputService>.With(("GetButtonDown", a => buttonsDown.Contains((int)a[0])),
                    ("GetAxis", a => axes.TryGetValue((int)a[0], out float value) ? value : 0f),
                    ("SubscribeButtonPressed", a => { buttonPressedHandlers[(int)a[1]] = (Action<InputEventData>)a[0]; return null; })));
            }
        }

        private class Scene
        {
            public DiContainer container;
            public SceneBindings bindings;
            public TSMainManager road;
            public SMKTrafficSpawner spawner;
            public IVehicleService vehicleService;
            public ITrafficService traffic;
        }

        /// <summary>
        /// The scenery's lane network: lane 0 and lane 1 run north side by side, 20 points 5 m apart;
        /// lane 1 ends with no connector (a dead end).
        /// </summary>
        internal static TSMainManager BuildRoad()
        {
            var road = new GameObject("Road").AddComponent<TSMainManager>();
            road.lanes = new[] { Lane(0, 0f), Lane(1, 10f) };
            return road;
        }

        /// <summary>
        /// Each point lists the points before and after it on its lane as its nearby points; no
        /// connector crosses it.
        /// </summary>
        private static TSLaneInfo Lane(int index, float x)
        {
            var lane = new TSLaneInfo
            {
                points = Enumerable.Range(0, 20).Select(i => new TSPoints
                {
                    point = new Vector3(x, 0f, 5f * i),
                    distanceToNextPoint = 5f,
                    nearbyPoints = new[] { i - 1, i + 1 }.Where(n => n >= 0 && n < 20)
                        .Select(n => new TSPoints.PointReference { lane = index, pointIndex = n }).ToArray(),
                    otherConnectorsPoints = new TSPoints.PointReference[0]
                }).ToArray(),
                connectors = new TSLaneConnector[0],
                conectorA = new Vector3(x, 0f, -5f),
                maxSpeed = 50f,
                vehicleType = (TSLaneInfo.VehicleType)(1 << (int)TSLaneInfo.VehicleType.Car),
                totalDistance = 95f,
                trafficDensity = 1f
            };
            return lane;
        }

        /// <summary>
        /// A scene context with the scene bindings, the orchestrator's installer, the vehicle
        /// installers (the truck with trailer as user vehicle unless given), the instructor's input
        /// proxies, the mining installer and the spawn, traffic and minimap installers (or the
        /// bindings and the mining installer alone), for the given product; the scenery objects
        /// are made first.
        /// </summary>
        private static Scene Install(string productKey = "MQ", Mode mode = Mode.Simulation, Action sceneryObjects = null, bool userVehicle = true, string vehicleType = MenuKey.Truck_with_Trailer)
        {
            // The product's global services as the start binds them, its mode and the exercise's parameters.
            DiContainer project = ProjectServices.Make(productKey);
            project.Resolve<ISimulatorModes>().Mode = mode;
            project.Resolve<IContextService>().ValidateParameters(new Dictionary<string, string>
            {
                { ExerciseParamKeys.PARAM_VEHICLE_TYPE, vehicleType },
                { ExerciseParamKeys.PARAM_SPAWN_POINT, "1" },
                { "SCENARIO", "Mineland" },
                { "TRAFFIC_INTENSITY", "1" }
            });
            Resources.Register("Mining/SandPileHeightMap", SandPileHeightMap());
            var scene = new Scene();
            // The scenery's scene, whose data the scenery service takes when it loads.
            ProjectServices.Start(project, typeof(ISceneryService));
            UnityEngine.SceneManagement.SceneManager.RegisterScene("Mineland", () =>
            {
                scene.road = BuildRoad();
                scene.spawner = Object.Instantiate(Resources.Load<GameObject>("Traffic/TrafficSpawner")).GetComponent<SMKTrafficSpawner>();
                scene.spawner.manager = scene.road;
                var scenery = new GameObject("Scenery").AddComponent<SceneryData>();
                scenery.trafficSpawner = scene.spawner;
                scenery.unusedAssetsPosition = new Vector3(0f, -500f, 0f);
                sceneryObjects?.Invoke();
            });
            UnityEngine.SceneManagement.SceneManager.LoadScene("Mineland", UnityEngine.SceneManagement.LoadSceneMode.Additive);
            UnityPlayer.Frame();

            var contextObject = new GameObject("SceneContext");
            contextObject.SetActive(false);
            var context = contextObject.AddComponent<SceneContext>();
            var bindings = contextObject.AddComponent<SceneBindings>();
            bindings.camera = new GameObject("MainCamera").transform;
            var databaseInstaller = contextObject.AddComponent<VehicleDatabaseInstaller>();
            databaseInstaller.settings = new VehicleDatabaseInstaller.Settings
            {
                databaseService = Resources.Load<GameObject>("VehicleDatabase").GetComponent<VehicleDatabaseService>()
            };
            var vehicleInstaller = contextObject.AddComponent<VehicleInstaller>();
            vehicleInstaller.vehicleSettings = new VehicleInstaller.Settings
            {
                userVehicleManagerPrefab = Resources.Load<GameObject>("UserVehicleManager")
            };
            var inputInstaller = contextObject.AddComponent<PIInputProxyInstaller>();
            var miningInstaller = Object.Instantiate(Resources.Load<GameObject>("Mining/MiningInstaller")).GetComponent<MiningOperationsServiceInstaller>();
            var trafficInstaller = Object.Instantiate(Resources.Load<GameObject>("TrafficInstaller")).GetComponent<TrafficInstaller>();
            var minimapInstaller = Object.Instantiate(Resources.Load<GameObject>("MinimapInstaller")).GetComponent<MinimapInstaller>();
            context.Installers = userVehicle ? new MonoInstaller[] { bindings, contextObject.AddComponent<OrchestratorInstaller>(), databaseInstaller, vehicleInstaller,
                    inputInstaller, miningInstaller, contextObject.AddComponent<SpawnInstaller>(), trafficInstaller, minimapInstaller }
                : new MonoInstaller[] { bindings, miningInstaller };
            contextObject.SetActive(true);
            BundleCheck.BeginBehind(context.Container);
            scene.container = context.Container;
            scene.bindings = bindings;
            return scene;
        }

        /// <summary>
        /// The scene's first frame (its objects start), then the scene services in their order, each
        /// once the one before is ready (frames run meanwhile): the user vehicle, the spawn service,
        /// the traffic vehicle factory, the traffic service, and the mining service when the product
        /// has it; beforeTraffic runs just before the traffic service starts.
        /// </summary>
        private static void Start(Scene scene, Action beforeTraffic = null)
        {
            DiContainer container = scene.container;
            UnityPlayer.Frame();
            container.Resolve<IVehicleDatabaseService>().GlobalInitialization();
            container.Resolve<IVehicleConfigurationParserService>().InitializeInScene(null);
            var factory = container.Resolve<IVehicleFactoryService>();
            factory.InitializeInScene(null);
            Frames(10, () => factory.IsServiceReady);
            scene.vehicleService = container.Resolve<IVehicleService>();
            scene.vehicleService.InitializeInScene(null);
            container.Resolve<ISpawnPointService>().InitializeInScene(null);
            Frames(10, () => scene.vehicleService.IsServiceReady);
            container.Resolve<ISpawnService>().InitializeInScene(null);
            var trafficFactory = container.Resolve<ITrafficVehicleFactoryService>();
            trafficFactory.InitializeInScene(null);
            Frames(10, () => trafficFactory.IsServiceReady);
            beforeTraffic?.Invoke();
            scene.traffic = container.Resolve<ITrafficService>();
            scene.traffic.InitializeInScene(null);
            Frames(10, () => scene.traffic.IsServiceReady);
            IMiningOperationsService mining = container.TryResolve<IMiningOperationsService>();
            mining?.InitializeInScene(null);
            Frames(10, () => mining == null || mining.IsServiceReady);
            UnityPlayer.Frame();
        }

        /// <summary>
        /// The instructor presses a panel button: down for one frame.
        /// </summary>
        private static void Press(Scene scene, int button)
        {
            scene.bindings.buttonsDown.Add(button);
            UnityPlayer.Frame();
            scene.bindings.buttonsDown.Remove(button);
        }

        private static void Frames(int count, Func<bool> until = null)
        {
            for (int frame = 0; frame < count && (until == null || !until()); frame++)
            {
                UnityPlayer.Frame();
            }
        }

        /// <summary>
        /// A round pile of sand, 3 m high at the middle of the zone.
        /// </summary>
        private static Texture2D SandPileHeightMap()
        {
            var map = new Texture2D(21, 21, TextureFormat.ARGB32, false);
            var pixels = new Color[21 * 21];
            for (int x = 0; x < 21; x++)
            {
                for (int y = 0; y < 21; y++)
                {
                    float grey = Mathf.Clamp01(1f - Vector2.Distance(new Vector2(x, y), new Vector2(10f, 10f)) / 9f);
                    pixels[y * 21 + x] = new Color(grey, grey, grey);
                }
            }
            map.SetPixels(pixels);
            return map;
        }

        #endregion

        #region Traffic (J16)

        [Fact]
        public void TheTrafficServiceSpawnsTrafficVehiclesBuiltByTheFactoryOntoTheLanes()
        {
            Scene scene = Install();
            Start(scene);

            Assert.True(scene.traffic.IsServiceReady);
            TSTrafficAI[] cars = scene.spawner.TrafficCars;
            Assert.Equal(2, cars.Length);
            foreach (TSTrafficAI car in cars)
            {
                var simpleCar = car.GetComponent<JALTALORTrafficSimpleCar>();
                Assert.Same(car.GetComponentInChildren<SMKTrafficVehicleGraphicsDescriptor>(), simpleCar.GraphicsDescriptor);
                Assert.Same(car.GetComponentInChildren<SMKTrafficVehiclePhysicsDescriptor>(), simpleCar.PhysicsDescriptor);
                Assert.True(car.gameObject.activeSelf);
                TSPoints[] held = scene.road.lanes[0].points.Where(p => p.carwhoReserved == car).ToArray();
                Assert.NotEmpty(held);
                Assert.Contains(scene.road.lanes[0].points, p => p.point == car.transform.position);
            }
        }

        [Fact]
        public void ATrailerTurnedAgainstTheCabinKeepsItsTurnWhenTheTrafficServiceFitsItsCollider()
        {
            Scene scene = Install();
            Transform trailer = null;
            Quaternion turned = Quaternion.identity;
            Start(scene, () =>
            {
                Transform cabin = scene.vehicleService.MainVehicle.GetComponentInVehicle<VehiclePhysics.VehicleBase>().transform;
                trailer = scene.vehicleService.Trailers[0].GetComponentInVehicle<VPVehicleController>().transform;
                turned = cabin.rotation * Quaternion.Euler(0f, 30f, 0f);
                trailer.rotation = turned;
            });

            Assert.True(Quaternion.Angle(turned, trailer.rotation) < 0.01f);
        }

        /// <summary>
        /// A traffic light whose lamps cycle green, yellow, red (half a second each), with its
        /// graphic of the same id, whose halo holds the yellow, red and green lamps in that order.
        /// </summary>
        private static LogicTrafficLight AddTrafficLight(int id)
        {
            var lightObject = new GameObject("TrafficLight");
            var cycle = lightObject.AddComponent<TSTrafficLight>();
            cycle.lights = new[]
            {
                new TSTrafficLight.TSLight { lightType = TSTrafficLight.LightType.Green, lightTime = 0.5f },
                new TSTrafficLight.TSLight { lightType = TSTrafficLight.LightType.Yellow, lightTime = 0.5f },
                new TSTrafficLight.TSLight { lightType = TSTrafficLight.LightType.Red, lightTime = 0.5f }
            };
            var logic = lightObject.AddComponent<LogicTrafficLight>();
            logic._id = id;
            var graphic = new GameObject("TrafficLightGraphic").AddComponent<GraphicTrafficLight>();
            graphic._id = id;
            graphic._Halo = new GameObject("Halo");
            graphic._Halo.transform.SetParent(graphic.transform);
            foreach (string lamp in new[] { "Yellow", "Red", "Green" })
            {
                new GameObject(lamp).transform.SetParent(graphic._Halo.transform);
            }
            return logic;
        }

        [Fact]
        public void ATrafficLightCyclesItsLampsAndItsOwnerSendsTheLampThatIsOn()
        {
            LogicTrafficLight light = null;
            Scene scene = Install(sceneryObjects: () => light = AddTrafficLight(3));
            Start(scene);

            var seen = new List<TSTrafficLight.LightType> { light.LightOn() };
            for (int frame = 0; frame < 100; frame++)
            {
                UnityPlayer.Frame();
                if (light.LightOn() != seen.Last()) seen.Add(light.LightOn());
            }

            Assert.Equal(new[] { TSTrafficLight.LightType.Green, TSTrafficLight.LightType.Yellow, TSTrafficLight.LightType.Red, TSTrafficLight.LightType.Green }, seen);
            Assert.Single(light.greenLight.transform.parent.Cast<Transform>(), lamp => lamp.gameObject.activeSelf);
            var sent = scene.bindings.sentToServer.Where(m => m.Item1 == NetMessageType.TRAFFICLIGHT_INFO).Select(m => (TrafficLightNetMessage)m.Item2).ToList();
            Assert.All(sent, m => Assert.Equal(3, m.trafficLightId));
            List<TSTrafficLight.LightType> changes = sent.Select(m => m.lightOn).Where((lamp, i) => i == 0 || lamp != sent[i - 1].lightOn).ToList();
            Assert.Equal(seen.Take(changes.Count), changes);
            Assert.True(changes.Count >= 3);
        }

        /// <summary>
        /// A bus stop beside the user's vehicle with its ready, not-ready and stop triggers, a door
        /// marker looking at where the bus's door stops, and a catcher that picks the pedestrians
        /// standing at the stop as its passengers.
        /// </summary>
        internal static BusStop AddBusStop(int passengers)
        {
            var stop = new GameObject("BusStop").AddComponent<BusStop>();
            RigidBodyObservable Trigger(string name)
            {
                var trigger = new GameObject(name).AddComponent<RigidBodyObservable>();
                trigger.transform.SetParent(stop.transform);
                return trigger;
            }
            stop._readyTriggers = new[] { Trigger("Ready") };
            stop._notReadyTriggers = new[] { Trigger("NotReady") };
            stop._busStopTrigger = new[] { Trigger("Stop") };
            stop._passengerCatcher = Trigger("Catcher");
            var door = new GameObject("Door").transform;
            door.SetParent(stop.transform);
            door.SetPositionAndRotation(new Vector3(2.5f, 0.5f, 0f), Quaternion.Euler(0f, -90f, 0f));
            stop._BusDoors = new[] { door };
            var bodies = new Collider[passengers];
            for (int i = 0; i < passengers; i++)
            {
                var pedestrian = new GameObject("Pedestrian" + i);
                bodies[i] = new GameObject("Body").AddComponent<SphereCollider>();
                bodies[i].tag = "TrafficCar";
                bodies[i].transform.SetParent(pedestrian.transform);
            }
            stop._passengerCatcher.gameObject.AddComponent<BodiesInTrigger>().bodies = bodies;
            return stop;
        }

        /// <summary>
        /// The physics' part: the pedestrians' bodies stay in the trigger, reported each fixed step.
        /// </summary>
        private class BodiesInTrigger : MonoBehaviour
        {
            public Collider[] bodies;

            private void FixedUpdate()
            {
                foreach (Collider body in bodies.Where(body => body != null))
                {
                    SendMessage("OnTriggerStay", body);
                }
            }
        }

        /// <summary>
        /// The stop's pedestrians (picked while the scene started, the stop registered); the
        /// instructor fills the stop; the bus (the user's vehicle) pulls in to the given place:
        /// its bodies enter the stop trigger, then the ready trigger.
        /// </summary>
        private static BusStop StopWithPassengersAndBusPullingIn(Scene scene, Vector3 busPosition, out GameObject[] pedestrians)
        {
            BusStop stop = Object.FindObjectOfType<BusStop>();
            pedestrians = Object.FindObjectsOfType<Transform>().Where(body => body.name.StartsWith("Pedestrian")).Select(body => body.gameObject).ToArray();
            Frames(10);
            Press(scene, RewiredActions.Traffic_BusStopWithTravelers);
            PullIn((BaseUserVehicle)scene.vehicleService.MainVehicle, stop, busPosition);
            return stop;
        }

        /// <summary>
        /// The physics' part of the bus pulling in to a place beside the stop: its body colliders
        /// (tagged Player) enter the stop trigger and the ready trigger.
        /// </summary>
        internal static void PullIn(BaseUserVehicle bus, BusStop stop, Vector3 busPosition)
        {
            bus.transform.SetPositionAndRotation(busPosition, Quaternion.identity);
            Collider[] bodies = bus.Physics.GetComponentsInChildren<Collider>().Where(body => body.CompareTag("Player")).ToArray();
            foreach (Collider body in bodies)
            {
                stop._busStopTrigger[0].SendMessage("OnTriggerEnter", body);
                stop._readyTriggers[0].SendMessage("OnTriggerEnter", body);
            }
        }

        [Fact]
        public void ABusStopsPassengersBoardTheBusWhenItIsReadyAtTheStop()
        {
            Scene scene = Install(vehicleType: MenuKey.Urban_Bus, sceneryObjects: () => AddBusStop(3));
            var events = new List<TBusStopEventType>();
            bool readyBeforeStops = true;
            scene.container.Resolve<ITrafficService>().OnBusStopEvent += (e, busStop) => events.Add(e);
            scene.container.Resolve<ITrafficService>().OnServiceReady += service => readyBeforeStops = false;
            var passengers = scene.container.Resolve<IBusPassengersController>();
            var flow = new List<string>();
            passengers.OnStopRequested += requested => flow.Add("request " + requested);
            passengers.OnPassengersFlowStart += () => flow.Add("start");
            passengers.OnPassengersExitFinished += () => flow.Add("exit " + passengers.PassengerCount);
            passengers.OnPassengerEnterFiniched += () => flow.Add("enter " + passengers.PassengerCount);
            passengers.OnPassengerFlowStop += result => flow.Add("stop " + result);
            Start(scene);
            bool filledAtStart = Object.FindObjectOfType<BusStop>().Occupied();

            scene.bindings.buttonPressedHandlers[RewiredActions.Traffic_BusStopRequest](default(InputEventData));
            BusStop stop = StopWithPassengersAndBusPullingIn(scene, new Vector3(0f, 0f, -3f), out GameObject[] pedestrians);

            Assert.False(readyBeforeStops);
            Assert.False(filledAtStart);
            Assert.Contains(scene.bindings.sentToServer, m => m.Item1 == NetMessageType.BUSSTOP_FILL);
            Assert.Equal(new[] { TBusStopEventType.OnStopEnter, TBusStopEventType.OnReady }, events);
            Assert.Equal(new[] { "request True", "start", "exit 0", "enter 10", "request False", "stop BusStopFinishedOk" }, flow);
            Assert.Equal(10, passengers.PassengerCount);
            Assert.False(passengers.WrongPosition);
            Assert.Equal(0, stop.PassengersCount);
            Assert.All(pedestrians, pedestrian => Assert.False(pedestrian.activeSelf));
        }

        [Fact]
        public void AListenerThatSubscribesAfterTheStopsRegisteredHearsThem()
        {
            Scene scene = Install(vehicleType: MenuKey.Urban_Bus, sceneryObjects: () => AddBusStop(3));
            Start(scene);
            Frames(10);
            var events = new List<TBusStopEventType>();
            scene.container.Resolve<ITrafficService>().OnBusStopEvent += (e, busStop) => events.Add(e);

            StopWithPassengersAndBusPullingIn(scene, new Vector3(0f, 0f, -3f), out GameObject[] pedestrians);

            Assert.Contains(TBusStopEventType.OnStopEnter, events);
        }

        [Fact]
        public void ABusWhoseDoorDoesNotFaceTheStopEndsThePassengerFlowWrongAndNobodyBoards()
        {
            Scene scene = Install(vehicleType: MenuKey.Urban_Bus, sceneryObjects: () => AddBusStop(3));
            var passengers = scene.container.Resolve<IBusPassengersController>();
            var results = new List<BusStopResult>();
            passengers.OnPassengerFlowStop += results.Add;
            Start(scene);

            BusStop stop = StopWithPassengersAndBusPullingIn(scene, new Vector3(0f, 0f, 15f), out GameObject[] pedestrians);

            Assert.Equal(new[] { BusStopResult.BusStopFinishedWrong }, results);
            Assert.True(passengers.WrongPosition);
            Assert.Equal(0, passengers.PassengerCount);
            Assert.Equal(10, stop.PassengersCount);
            Assert.All(pedestrians, pedestrian => Assert.True(pedestrian.activeSelf));
        }

        /// <summary>
        /// The catalogue's urban bus in the simulation after the boot, its scenery with a bus stop:
        /// the bus pulling in beside the stop is seen by it (its stop and ready triggers, its door's
        /// ray on the user vehicle's layer), so its passengers' flow ends well.
        /// </summary>
        [Fact]
        public void TheUrbanBusLoadsAndTheBusStopSeesItPullIn()
        {
            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.Login(boot, MenuKey.Urban_Bus);
            DiContainer scene = BootedSimulation.Load(boot, scenery =>
            {
                BootedSimulation.Objects(scenery);
                AddBusStop(3);
            });
            Assert.True(BootedSimulation.Loaded, BootTests.ShownPopup(boot)?.message.text);
            var events = new List<TBusStopEventType>();
            scene.Resolve<ITrafficService>().OnBusStopEvent += (e, busStop) => events.Add(e);
            var results = new List<BusStopResult>();
            scene.Resolve<IBusPassengersController>().OnPassengerFlowStop += results.Add;
            var bus = (BaseUserVehicle)scene.Resolve<IVehicleService>().MainVehicle;
            Assert.Equal(MenuKey.Urban_Bus, scene.Resolve<IVehicleService>().StaticInfo.MenuKey);

            PullIn(bus, Object.FindObjectOfType<BusStop>(), new Vector3(0f, 0f, -3f));

            Assert.Equal(new[] { TBusStopEventType.OnStopEnter, TBusStopEventType.OnReady }, events);
            Assert.Equal(new[] { BusStopResult.BusStopFinishedOk }, results);
        }

        [Fact]
        public void AnAccidentAskedForIsPlacedAheadOnTheUsersLaneAndABrokenCarIsRefusedAwayFromTheLanes()
        {
            Scene scene = Install();
            Start(scene);
            int accidents = 0;
            scene.traffic.OnSpawnAccident += () => accidents++;

            scene.traffic.SpawnAccidentByDistance(20f);

            Transform spawned = GameObject.Find("SpawnedEntitiesContainer").transform;
            Transform crash = spawned.GetChild(0);
            Assert.Equal("Crash", crash.name);
            Assert.Equal(scene.road.lanes[0].points[4].point, crash.position);
            Assert.Equal(Quaternion.LookRotation(Vector3.forward), crash.rotation);
            Assert.Equal(1, accidents);
            Assert.Empty(scene.bindings.errorsSent);

            ((Component)scene.vehicleService.MainVehicle).transform.position = new Vector3(100f, 0f, 40f);
            UnityPlayer.Frame();
            scene.traffic.SpawnBrokenCarByDistance(20f);

            Assert.Equal(new[] { NetError.TRAFFIC }, scene.bindings.errorsSent);
            Assert.Equal(1, spawned.childCount);
        }

        /// <summary>
        /// The instructor's accident and pedestrian buttons; the pedestrian walks on the scenery's
        /// ground, half a metre above the lanes.
        /// </summary>
        [Fact]
        public void AnAccidentTheInstructorAsksForByDifficultyIsPlacedWhereTheMovingTruckCanStopInTime()
        {
            Scene scene = Install(sceneryObjects: () =>
            {
                var ground = new GameObject("Ground") { layer = LayerMask.NameToLayer("P_Ground") }.AddComponent<BoxCollider>();
                ground.size = new Vector3(200f, 1f, 300f);
            });
            Start(scene);
            scene.vehicleService.MainVehicle.Dynamics.VehicleBase.speed = 10f;

            Press(scene, RewiredActions.Traffic_ObstacleDistanceEasy);
            Press(scene, RewiredActions.Traffic_Accident);

            // At 10 m/s: 7.5 m of reaction and 7.1 m of braking, half as much again when easy (22 m),
            // so the first lane point at least that far ahead: 25 m.
            Transform crash = GameObject.Find("SpawnedEntitiesContainer").transform.GetChild(0);
            Assert.Equal("Crash", crash.name);
            Assert.Equal(scene.road.lanes[0].points[5].point, crash.position);
            Assert.Empty(scene.bindings.errorsSent);

            Press(scene, RewiredActions.Traffic_Pedestrian0);
            Frames(10);
            Transform pedestrian = Object.FindObjectOfType<CrossingEntityMovement>().transform;
            Assert.Equal(0.52f, pedestrian.position.y, 3);
        }

        [Fact]
        public void TheNoTrafficButtonTakesTheCarsOffTheRoadAndALockedIntensityIsRefusedAsATrafficError()
        {
            Scene scene = Install();
            Start(scene);
            var changes = new List<float>();
            scene.traffic.OnTrafficIntensityChanged += changes.Add;

            Press(scene, RewiredActions.Traffic_TrafficIntensityNone);

            Assert.Equal(new[] { 0f }, changes);
            Assert.Equal(0, scene.spawner.Amount);
            Assert.All(scene.spawner.TrafficCars, car =>
            {
                Assert.False(car.gameObject.activeSelf);
                Assert.Equal(new Vector3(0f, -500f, 0f), car.transform.position);
            });
            Assert.All(scene.road.lanes[0].points, point => Assert.Null(point.carwhoReserved));

            scene.traffic.TrafficIntensityLocked = true;
            Press(scene, RewiredActions.Traffic_TrafficIntensityHigh);

            Assert.Equal(new[] { 0f }, changes);
            Assert.Equal(0, scene.spawner.Amount);
            Assert.Equal(new[] { NetError.TRAFFIC }, scene.bindings.errorsSent);
        }

        [Fact]
        public void AStationWithoutTrafficSwitchesItsLightLogicOffAndShowsTheLampItsOwnerSends()
        {
            LogicTrafficLight light = null;
            Scene scene = Install(mode: Mode.Instructor, sceneryObjects: () => light = AddTrafficLight(3));
            Start(scene);
            Frames(40);
            Transform[] lamps = light.greenLight.transform.parent.Cast<Transform>().ToArray();

            Assert.Empty(scene.spawner.TrafficCars);
            Assert.All(lamps, lamp => Assert.False(lamp.gameObject.activeSelf));
            Assert.Contains(scene.bindings.sentToServer, m => m.Item1 == NetMessageType.TRAFFICLIGHT_REQUEST);
            Assert.DoesNotContain(scene.bindings.sentToServer, m => m.Item1 == NetMessageType.TRAFFICLIGHT_INFO);

            scene.bindings.clientHandlers[NetMessageType.TRAFFICLIGHT_INFO].DynamicInvoke(new TrafficLightNetMessage(3, TSTrafficLight.LightType.Yellow));
            Frames(60);

            Assert.Equal(TSTrafficLight.LightType.Yellow, light.LightOn());
            Assert.Equal(new[] { "Yellow" }, lamps.Where(lamp => lamp.gameObject.activeSelf).Select(lamp => lamp.name));
        }

        [Fact]
        public void AnUnknownTrafficVehicleIsBuiltAsTheFirstConfiguredOne()
        {
            Scene scene = Install();
            Start(scene);
            GameObject built = null;

            scene.container.Resolve<ITrafficVehicleFactoryService>().Create(TrafficVehicleInfo.Id.Bus, vehicle => built = vehicle);

            Assert.Equal("CarRoot(Clone)", built.name);
            Assert.NotNull(built.GetComponentInChildren<SMKTrafficVehiclePhysicsDescriptor>());
            Assert.Null(built.GetComponentInChildren<UnloadZoneContainer>());
        }

        [Fact]
        public void TheSpawnServiceSpawnsOnlyLoadedEntitiesAndHandsAReleasedInstanceOutAgain()
        {
            Scene scene = Install();
            var spawn = scene.container.Resolve<ISpawnService>();
            var logged = new List<string>();
            Application.LogCallback log = (message, stack, type) => logged.Add(message);
            Application.logMessageReceived += log;

            var notLoaded = Assert.Throws<TellaDor.Exceptions.SMKException>(() => spawn.Spawn("Crash.prefab"));
            GameObject first = null;
            spawn.SafeSpawn("Crash.prefab", instance => first = instance);
            Frames(10, () => first != null);
            GameObject second = spawn.Spawn("Crash.prefab");
            spawn.Release(first);
            bool releasedActive = first.activeSelf;
            GameObject third = spawn.Spawn("Crash.prefab");
            spawn.GetEntity("NoSuchEntity.prefab", prefab => { });
            Frames(10);
            Application.logMessageReceived -= log;

            Assert.Equal(ErrorCodes.GROUP_SPAWN + "_" + ErrorCodes.CODE_SPAWN_GAMEOBJECT_NOT_AVAILABLE, notLoaded.FullErrorCode);
            Assert.Equal("Crash.prefab", first.name);
            Assert.NotSame(first, second);
            Assert.False(releasedActive);
            Assert.Same(first, third);
            Assert.True(third.activeSelf);
            Assert.False(spawn.IsEntityAvailable("NoSuchEntity.prefab"));
            Assert.Contains(logged, message => message.Contains("Entity NoSuchEntity.prefab not found"));
        }

        #endregion

        #region Mining (J19)

        [Fact]
        public void DiggingLowersTheDeformableTerrainAndTheBucketsLoadGrows()
        {
            DeformableMeshZone zone = null;
            Scene scene = Install(vehicleType: MenuKey.KomatsuPC3000, sceneryObjects: () =>
            {
                zone = Object.Instantiate(Resources.Load<GameObject>("Mining/SandZone")).GetComponent<DeformableMeshZone>();
            });
            Start(scene);
            // The tiles are built flat and rise to the loaded heights over the terrain's first
            // updates.
            Frames(80);
            MeshController tile = zone.ArrayMesh.Single();
            Vector3 top = tile.HighResMesh.vertices[10 * 21 + 10];
            float foot = zone.VertexArray[10, 2];
            Assert.Equal(3f, top.y, 3);
            var digger = scene.vehicleService.MainVehicle.GetComponentInVehicle<SandManipulator>();
            digger.transform.parent.position = tile.transform.TransformPoint(top) + 0.5f * Vector3.down;
            var bucket = digger.GetComponentInParent<SandContainer>();

            // The excavator's bucket lever curls the bucket in: it digs.
            scene.bindings.axes[RewiredActions.Machinery_Bucket] = 1f;
            UnityPlayer.Frame();
            digger.SendMessage("OnTriggerEnter", tile.GetComponent<Collider>());
            for (int frame = 0; frame < 30; frame++)
            {
                digger.SendMessage("OnTriggerStay", tile.GetComponent<Collider>());
                UnityPlayer.Frame();
            }

            Assert.True(zone.VertexArray[10, 10] < 2.5f);
            Assert.True(tile.HighResMesh.vertices[10 * 21 + 10].y < 2.5f);
            Assert.True(bucket.GetCargo() > 0f);
            Assert.Equal(TCargoType.Sand, bucket.CargoType);
            Assert.Equal(foot, zone.VertexArray[10, 2]);

            scene.bindings.axes[RewiredActions.Machinery_Bucket] = 0f;
            UnityPlayer.Frame();
            Assert.Equal(TContainerState.HOLD, digger.GetContainerState());
            scene.bindings.axes[RewiredActions.Machinery_Bucket] = -1f;
            UnityPlayer.Frame();
            Assert.Equal(TContainerState.THROW, digger.GetContainerState());
        }

        [Fact]
        public void ATileIsBuiltOnTheHeightsItsUpdateReads()
        {
            var heights = new float[3, 3];
            var modified = new VextexModification[3, 3];
            heights[1, 0] = 5f;
            var zone = new GameObject("Zone").AddComponent<DeformableMeshZone>();
            var tile = new GameObject("Tile").AddComponent<MeshController>();
            tile.Num_X = tile.Num_Y = 3;
            tile.Length_X = tile.Width_Y = 1f;

            tile.Initialize(ref heights, ref modified, 0, 0, zone);

            Assert.Equal(5f, tile.vertices[1 * 3 + 0].y);
            Assert.Equal(0f, tile.vertices[0 * 3 + 1].y);
        }

        /// <summary>
        /// The user drives the catalogue's mining dumper (or the machine given), whose physics piece
        /// carries a sand box with an unload zone checker (the excavator's and the loader's bucket,
        /// at their digger); a call zone of the scenery calls dumpers on lane 1.
        /// </summary>
        private static Scene StartMiningScene(out SandContainer truckBox, out UnloadZoneChecker checker, out RigidBodyObservable callZone, string vehicleType = MenuKey.KomatsuHD985)
        {
            RigidBodyObservable zone = null;
            Scene scene = Install(vehicleType: vehicleType, sceneryObjects: () =>
            {
                zone = new GameObject("DumperCallZone").AddComponent<RigidBodyObservable>();
                zone.gameObject.AddComponent<BoxCollider>().isTrigger = true;
                zone.gameObject.AddComponent<DumperCallZoneDescriptor>().LaneID = 1;
            });
            Start(scene);
            truckBox = scene.vehicleService.MainVehicle.GetComponentInVehicle<SandContainer>();
            checker = scene.vehicleService.MainVehicle.GetComponentInVehicle<UnloadZoneChecker>();
            callZone = zone;
            return scene;
        }

        /// <summary>
        /// The user vehicle's body collider (tagged Player), which the physics reports entering a zone.
        /// </summary>
        private static Collider Body(Scene scene)
        {
            return ((BaseUserVehicle)scene.vehicleService.MainVehicle).Physics.GetComponentsInChildren<Collider>().Single(body => body.CompareTag("Player"));
        }

        [Fact]
        public void TheUserEnteringADumperCallZoneCallsAWaitingDumperOntoTheZonesLaneAndSandUnloadedIntoItCounts()
        {
            Scene scene = StartMiningScene(out SandContainer truckBox, out UnloadZoneChecker checker, out RigidBodyObservable callZone);
            var mining = scene.container.Resolve<IMiningOperationsService>();
            TSTrafficAI[] dumpers = GameObject.Find("CargoDumpers").GetComponentsInChildren<TSTrafficAI>(true);
            Assert.Equal(3, dumpers.Length);
            Assert.All(dumpers, dumper => Assert.False(dumper.gameObject.activeSelf));
            Collider player = Body(scene);

            callZone.SendMessage("OnTriggerEnter", player);
            Frames(30);

            TSTrafficAI called = dumpers.Single(dumper => dumper.gameObject.activeSelf);
            Assert.Equal(scene.road.lanes[1].conectorA, called.transform.position);
            Assert.Equal(1, called.GetComponent<TSNavigation>().currentLane);
            Assert.True(called.artificiallyStoppped);
            Assert.True(called.GetComponent<Rigidbody>().isKinematic);
            Assert.False(mining.GetCargoDumperSpawnerManager().DumperIsLeaving);

            truckBox.SetCargoRatio(40f);
            checker.SendMessage("OnTriggerEnter", called.GetComponentInChildren<UnloadZoneContainer>().GetComponent<Collider>());
            truckBox.SetCargoRatio(10f);

            ISceneryCargoManager cargo = mining.GetCargoManager();
            Assert.Equal(30f, cargo.SandUnloadedOnDumper, 3);
            Assert.Equal(10f, cargo.CargoInVehicle, 3);
            Assert.Equal(0f, cargo.SandUnloadedOnGround);
        }

        [Fact]
        public void SandTheExcavatorPoursOverACalledDumpersBoxCountsOnIt()
        {
            Scene scene = StartMiningScene(out SandContainer bucket, out UnloadZoneChecker digger, out RigidBodyObservable callZone, MenuKey.KomatsuPC3000);
            callZone.SendMessage("OnTriggerEnter", Body(scene));
            Frames(30);
            bucket.SetCargo(50f, TCargoType.Sand);

            // The bucket over the dumper's box, its lever pushed out: it pours.
            digger.SendMessage("OnTriggerEnter", Object.FindObjectOfType<UnloadZoneContainer>().GetComponent<Collider>());
            scene.bindings.axes[RewiredActions.Machinery_Bucket] = -1f;
            Frames(10);

            Assert.Equal(0f, bucket.GetCargo());
            Assert.Equal(50f, scene.container.Resolve<IMiningOperationsService>().GetCargoManager().SandUnloadedOnDumper, 3);
        }

        [Fact]
        public void TheInstructorsCargoButtonsSetTheTrucksSandLoad()
        {
            Scene scene = StartMiningScene(out SandContainer truckBox, out UnloadZoneChecker checker, out RigidBodyObservable callZone);
            var loads = new List<float>();

            foreach (int button in new[] { 166, 168, 167, 164 })
            {
                Press(scene, button);
                loads.Add(truckBox.GetCargo());
            }

            Assert.Equal(new[] { 50f, 100f, 25f, 0f }, loads);
            Assert.Equal(TCargoType.Sand, truckBox.CargoType);
        }

        [Fact]
        public void ADumperThatReachesTheEndOfItsLaneGoesBackToThePoolAndTheNextCallTakesAnother()
        {
            Scene scene = StartMiningScene(out SandContainer truckBox, out UnloadZoneChecker checker, out RigidBodyObservable callZone);
            TSTrafficAI[] dumpers = GameObject.Find("CargoDumpers").GetComponentsInChildren<TSTrafficAI>(true);
            Collider player = Body(scene);
            callZone.SendMessage("OnTriggerEnter", player);
            Frames(30);
            TSTrafficAI first = dumpers.Single(dumper => dumper.gameObject.activeSelf);

            first.SendMessage("OnDeadEndLaneReached");

            Assert.False(first.gameObject.activeSelf);
            Assert.Equal(new Vector3(0f, -500f, 0f), first.transform.position);
            Frames(30);
            TSTrafficAI next = dumpers.Single(dumper => dumper.gameObject.activeSelf);
            Assert.NotSame(first, next);
            Assert.Equal(scene.road.lanes[1].conectorA, next.transform.position);
        }

        [Fact]
        public void CargoLeavingTheTruckAwayFromAnyZoneOrRocksOverASandDumperCountNowhere()
        {
            Scene scene = StartMiningScene(out SandContainer truckBox, out UnloadZoneChecker checker, out RigidBodyObservable callZone);
            Collider player = Body(scene);
            callZone.SendMessage("OnTriggerEnter", player);
            Frames(30);
            Collider dumperBox = Object.FindObjectOfType<UnloadZoneContainer>().GetComponent<Collider>();

            truckBox.SetCargoRatio(40f);
            truckBox.SetCargoRatio(20f);
            checker.SendMessage("OnTriggerEnter", dumperBox);
            truckBox.SetCargo(30f, TCargoType.Rocks);
            truckBox.SetCargo(5f, TCargoType.Rocks);
            checker.SendMessage("OnTriggerExit", dumperBox);
            truckBox.SetCargo(0f, TCargoType.Sand);

            ISceneryCargoManager cargo = scene.container.Resolve<IMiningOperationsService>().GetCargoManager();
            Assert.Equal(0f, cargo.SandUnloadedOnDumper);
            Assert.Equal(0f, cargo.RocksUnloadedOnDumper);
            Assert.Equal(0f, cargo.CargoInVehicle);
        }

        [Fact]
        public void AnInstructorStationAsksForTheTerrainAndShowsTheHeightsOfATileItReceives()
        {
            DeformableMeshZone zone = null;
            Scene scene = Install(mode: Mode.Instructor, sceneryObjects: () =>
                zone = Object.Instantiate(Resources.Load<GameObject>("Mining/SandZone")).GetComponent<DeformableMeshZone>());
            Start(scene);
            Frames(80);
            MeshController tile = zone.ArrayMesh.Single();
            Delegate tileModified = scene.bindings.clientHandlers[NetMessageType.DEFORMABLEMESH_TILEMODIFIED];

            tileModified.DynamicInvoke(new DeformableMeshesStatusNetMessage
            {
                Data = new DeformableMeshStatusData { ZoneId = 1, TileIndex = 0, HeightsArray = Enumerable.Repeat(1.5f, 21 * 21).ToArray() }
            });
            tileModified.DynamicInvoke(new DeformableMeshesStatusNetMessage
            {
                Data = new DeformableMeshStatusData { ZoneId = 2, TileIndex = 0, HeightsArray = Enumerable.Repeat(9f, 21 * 21).ToArray() }
            });

            Assert.Contains(scene.bindings.sentToServer, m => m.Item1 == NetMessageType.DEFORMABLEMESH_INITIALSTATUS_REQUEST);
            Assert.All(tile.HighResMesh.vertices, vertex => Assert.Equal(1.5f, vertex.y));
        }

        #endregion

        #region Installers

        [Fact]
        public void TheMiningInstallerBindsOneServiceUnderBothContractsAndALodFactoryThatBuildsWithItsContainer()
        {
            Scene scene = Install();

            var mining = scene.container.Resolve<IMiningOperationsService>();
            Assert.IsType<MiningOperationsService>(mining);
            Assert.Contains(mining, scene.container.Resolve<List<ISceneService>>());
            Assert.Single(Object.FindObjectsOfType<MiningOperationsService>());
            var zone = Object.Instantiate(Resources.Load<GameObject>("Mining/SandZone")).GetComponent<DeformableMeshZone>();
            DeformableMeshLODController lod = scene.container.Resolve<DeformableMeshLODFactory>().Create(zone);
            Assert.Same(zone.gameObject, lod.gameObject);
            Assert.Same(zone, lod.MeshZone);
            Assert.NotNull(lod.GetComponent<MeshFilter>());
        }

        [Fact]
        public void TheMiningInstallerBindsNothingForAProductOtherThanTheMiningOnes()
        {
            Scene scene = Install("ST", userVehicle: false);

            Assert.Null(scene.container.TryResolve<IMiningOperationsService>());
            Assert.Null(scene.container.TryResolve<DeformableMeshLODFactory>());
            Assert.Empty(Object.FindObjectsOfType<MiningOperationsService>());
        }

        [Fact]
        public void TheFakeMiningInstallerGivesEveryConsumerOneSharedServiceWithoutCargo()
        {
            UnityPlayer.Reset();
            var contextObject = new GameObject("SceneContext");
            contextObject.SetActive(false);
            var context = contextObject.AddComponent<SceneContext>();
            context.Installers = new MonoInstaller[] { contextObject.AddComponent<FakeMiningOperationInstaller>() };
            contextObject.SetActive(true);

            var mining = context.Container.Resolve<IMiningOperationsService>();
            Assert.IsType<FakeMiningOperationService>(mining);
            Assert.Same(mining, context.Container.Resolve<IMiningOperationsService>());
            Assert.True(mining.IsServiceReady);
            Assert.Null(mining.GetCargoManager());
        }

        #endregion
    }
}
