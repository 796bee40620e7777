using System;
using System.Collections.Generic;
using System.Linq;
using Assets.platform.installers;
using Assets.tellador.platform.DeformableMeshes;
using SimulatorRelease_Asset.Assets.Scripts.ClassScripts;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Infraction;
using TellaDor.Services.Network.Messages;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDatabase;
using VehicleDynamics;
using VehicleFactory;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

namespace Simulator.Tests
{
    /// <summary>
    /// Traffic and mining in the trainee's simulation after the boot (the mining
    /// product's for mining), over the scenery's lane network.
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
        /// The trainee's simulation after the boot (the product given, else the configured one) with
        /// the vehicle chosen at the menu, its scenery's lane network and the objects given (physics,
        /// if given, runs after each frame of the load as the physics package would); returns the
        /// simulation scene's container.
        /// </summary>
        private static DiContainer Simulation(string vehicleType = MenuKey.Truck_with_Trailer, Action<SceneryData> objects = null, string product = null, Action physics = null)
        {
            DiContainer boot = BootedSimulation.Boot(product);
            BootedSimulation.Login(boot, vehicleType);
            boot.Resolve<IContextService>().CurrentExerciseParameteres[ExerciseParamKeys.PARAM_SCENARIO] = "Cityland";
            DiContainer scene = BootedSimulation.Load(boot, scenery =>
            {
                BootedSimulation.Objects(scenery);
                objects?.Invoke(scenery);
            }, otherFrame: physics);
            Assert.True(BootedSimulation.Loaded, BootTests.ShownPopup(boot)?.message.text);
            return scene;
        }

        private static SMKTrafficSpawner Spawner()
        {
            return Object.FindObjectOfType<SceneryData>().trafficSpawner;
        }

        private static BaseUserVehicle User(DiContainer scene)
        {
            return (BaseUserVehicle)scene.Resolve<IVehicleService>().MainVehicle;
        }

        /// <summary>The on-screen controls hold the action's axis at the value.</summary>
        private static void OnScreen(int action, float value)
        {
            OnGUIControllerForRewired.Instance.SetAction(VehicleSystemsTests.Action(action), value);
        }

        /// <summary>The action's key pressed (and let go) on the on-screen controls.</summary>
        private static void Tap(int action)
        {
            OnGUIControllerForRewired.Instance.SetAction(VehicleSystemsTests.Action(action), true);
            UnityPlayer.Frame();
            OnGUIControllerForRewired.Instance.SetAction(VehicleSystemsTests.Action(action), false);
            UnityPlayer.Run(2);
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

        #region Traffic

        [Fact]
        public void TheTrafficServiceSpawnsTrafficVehiclesBuiltByTheFactoryOntoTheLanes()
        {
            // A draw that lays the two cars apart on the one lane they can take.
            Simulation(objects: scenery => UnityEngine.Random.InitState(2));

            TSTrafficAI[] cars = Spawner().TrafficCars;
            Assert.Equal(2, cars.Length);
            foreach (TSTrafficAI car in cars)
            {
                var simpleCar = car.GetComponent<JALTALORTrafficSimpleCar>();
                Assert.Same(car.GetComponentInChildren<SMKTrafficVehicleGraphicsDescriptor>(), simpleCar.GraphicsDescriptor);
                Assert.Same(car.GetComponentInChildren<SMKTrafficVehiclePhysicsDescriptor>(), simpleCar.PhysicsDescriptor);
                Assert.True(car.gameObject.activeSelf);
                Assert.Contains(Spawner().manager.lanes[0].points, p => p.carwhoReserved == car);
                Assert.Contains(Spawner().manager.lanes[0].points, p => p.point == car.transform.position);
            }

            // A scenery whose one car two types share half and half (each share floored to none)
            // still loads, with no car built.
            Simulation(objects: scenery =>
            {
                scenery.trafficSpawner.Amount = 1;
                scenery.trafficSpawner.VehiclesIds[0].Proportion = 50;
                scenery.trafficSpawner.VehiclesIds.Add(new SMKTrafficSpawner.AIVehicleProportion { Id = TrafficVehicleInfo.Id.Bus, Proportion = 50 });
            });
            Assert.Empty(Spawner().TrafficCars);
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
            DiContainer scene = Simulation(objects: scenery => light = AddTrafficLight(3));
            List<TrafficLightNetMessage> sent = EnvironmentCameraTests.AtTheServer<TrafficLightNetMessage>(scene, NetMessageType.TRAFFICLIGHT_INFO);

            var seen = new List<TSTrafficLight.LightType> { light.LightOn() };
            for (int frame = 0; frame < 100; frame++)
            {
                UnityPlayer.Frame();
                if (light.LightOn() != seen.Last()) seen.Add(light.LightOn());
            }

            Assert.Equal(new[] { TSTrafficLight.LightType.Green, TSTrafficLight.LightType.Yellow, TSTrafficLight.LightType.Red, TSTrafficLight.LightType.Green }, seen);
            Assert.Single(light.greenLight.transform.parent.Cast<Transform>(), lamp => lamp.gameObject.activeSelf);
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
                var pedestrian = new GameObject("Traveller" + i);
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
        private static BusStop StopWithPassengersAndBusPullingIn(DiContainer scene, Vector3 busPosition, out GameObject[] pedestrians)
        {
            BusStop stop = Object.FindObjectOfType<BusStop>();
            pedestrians = Object.FindObjectsOfType<Transform>().Where(body => body.name.StartsWith("Traveller")).Select(body => body.gameObject).ToArray();
            Frames(10);
            TelemetryTests.PIButton(scene, RewiredActions.Traffic_BusStopWithTravelers);
            PullIn(User(scene), stop, busPosition);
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
        public void ABusWhoseDoorDoesNotFaceTheStopEndsThePassengerFlowWrongAndNobodyBoards()
        {
            DiContainer scene = Simulation(MenuKey.Urban_Bus, scenery => AddBusStop(3));
            var passengers = scene.Resolve<IBusPassengersController>();
            var results = new List<BusStopResult>();
            passengers.OnPassengerFlowStop += results.Add;

            BusStop stop = StopWithPassengersAndBusPullingIn(scene, new Vector3(0f, 0f, 15f), out GameObject[] pedestrians);

            Assert.Equal(new[] { BusStopResult.BusStopFinishedWrong }, results);
            Assert.True(passengers.WrongPosition);
            Assert.Equal(0, passengers.PassengerCount);
            Assert.Equal(10, stop.PassengersCount);
            Assert.All(pedestrians, pedestrian => Assert.True(pedestrian.activeSelf));
        }

        /// <summary>
        /// The catalogue's urban bus in the simulation after the boot, its scenery with a bus stop
        /// (its listeners subscribed once the stops are registered): the PI's request and fill
        /// buttons ask for a stop and fill it; the bus pulling in beside the stop is seen by it (its
        /// stop and ready triggers, its door's ray on the user vehicle's layer), so its passengers
        /// board and its flow ends well.
        /// </summary>
        [Fact]
        public void TheUrbanBusLoadsAndItsPassengersBoardWhenItPullsInAtTheStop()
        {
            DiContainer scene = Simulation(MenuKey.Urban_Bus, scenery => AddBusStop(3));
            var events = new List<TBusStopEventType>();
            scene.Resolve<ITrafficService>().OnBusStopEvent += (e, busStop) => events.Add(e);
            var passengers = scene.Resolve<IBusPassengersController>();
            var flow = new List<string>();
            passengers.OnStopRequested += requested => flow.Add("request " + requested);
            passengers.OnPassengersFlowStart += () => flow.Add("start");
            passengers.OnPassengersExitFinished += () => flow.Add("exit " + passengers.PassengerCount);
            passengers.OnPassengerEnterFiniched += () => flow.Add("enter " + passengers.PassengerCount);
            passengers.OnPassengerFlowStop += result => flow.Add("stop " + result);
            List<EmptyNetMessage> fills = EnvironmentCameraTests.AtTheServer<EmptyNetMessage>(scene, NetMessageType.BUSSTOP_FILL);
            Assert.Equal(MenuKey.Urban_Bus, scene.Resolve<IVehicleService>().StaticInfo.MenuKey);
            Assert.False(Object.FindObjectOfType<BusStop>().Occupied());

            TelemetryTests.PIButton(scene, RewiredActions.Traffic_BusStopRequest);
            BusStop stop = StopWithPassengersAndBusPullingIn(scene, new Vector3(0f, 0f, -3f), out GameObject[] pedestrians);

            Assert.NotEmpty(fills);
            Assert.Equal(new[] { TBusStopEventType.OnStopEnter, TBusStopEventType.OnReady }, events);
            Assert.Equal(new[] { "request True", "start", "exit 0", "enter 10", "request False", "stop BusStopFinishedOk" }, flow);
            Assert.Equal(10, passengers.PassengerCount);
            Assert.Equal(0, stop.PassengersCount);
            Assert.All(pedestrians, pedestrian => Assert.False(pedestrian.activeSelf));
        }

        /// <summary>
        /// The instructor's accident and pedestrian buttons; the pedestrian walks on the scenery's
        /// ground, half a metre above the lanes. Away from the lanes, a broken car is refused as a
        /// traffic error.
        /// </summary>
        [Fact]
        public void AnAccidentTheInstructorAsksForByDifficultyIsPlacedWhereTheMovingTruckCanStopInTime()
        {
            DiContainer scene = Simulation(objects: scenery =>
            {
                var ground = new GameObject("Ground") { layer = LayerMask.NameToLayer("P_Ground") }.AddComponent<BoxCollider>();
                ground.size = new Vector3(200f, 1f, 300f);
            });
            List<ErrorNetMessage> errors = EnvironmentCameraTests.AtTheServer<ErrorNetMessage>(scene, NetMessageType.PI_ERROR);
            User(scene).Dynamics.VehicleBase.speed = 10f;

            TelemetryTests.PIButton(scene, RewiredActions.Traffic_ObstacleDistanceEasy);
            TelemetryTests.PIButton(scene, RewiredActions.Traffic_Accident);

            // At 10 m/s: 7.5 m of reaction and 7.1 m of braking, half as much again when easy (22 m),
            // so the first lane point at least that far ahead: 25 m.
            Transform crash = GameObject.Find("SpawnedEntitiesContainer").transform.GetChild(0);
            Assert.Equal("Crash", crash.name);
            Assert.Equal(Spawner().manager.lanes[0].points[5].point, crash.position);
            Assert.Equal(Quaternion.LookRotation(Vector3.forward), crash.rotation);
            Assert.Empty(errors);

            TelemetryTests.PIButton(scene, RewiredActions.Traffic_Pedestrian0);
            Frames(10);
            Transform pedestrian = Object.FindObjectOfType<CrossingEntityMovement>().transform;
            Assert.Equal(0.52f, pedestrian.position.y, 3);

            User(scene).Physics.transform.position = new Vector3(100f, 0f, 40f);
            Frames(10);
            TelemetryTests.PIButton(scene, RewiredActions.Traffic_Broken_Car);
            Assert.Equal(new[] { NetError.TRAFFIC }, errors.Select(error => error.errorId));
            Assert.Equal(new[] { "Crash", "Pedestrian" }, crash.parent.Cast<Transform>().Select(entity => entity.name));
        }

        [Fact]
        public void TheNoTrafficButtonTakesTheCarsOffTheRoadAndALockedIntensityIsRefusedAsATrafficError()
        {
            // A snowy scenery's deformable ground on the environment installer.
            DiContainer scene = Simulation(objects: scenery =>
            {
                var installer = Resources.Load<GameObject>("EnvironmentInstaller").GetComponent<EnvironmentInstaller>();
                installer.settings.hasDeformableSurface = true;
                installer.settings._deformableSurface = Resources.Load<GameObject>("Environment/DeformableSurface");
            });
            var changes = new List<float>();
            scene.Resolve<ITrafficService>().OnTrafficIntensityChanged += changes.Add;
            List<ErrorNetMessage> errors = EnvironmentCameraTests.AtTheServer<ErrorNetMessage>(scene, NetMessageType.PI_ERROR);
            // As loaded, each car on the road holds its lane's points over one and a half times its
            // own clearance (its length and 3).
            TSPoints[] lane = Spawner().manager.lanes[0].points;
            TSTrafficAI[] onRoad = Spawner().TrafficCars.Where(car => car.gameObject.activeSelf).ToArray();
            Assert.NotEmpty(onRoad);
            Assert.All(onRoad, car => Assert.True(lane.Where(point => point.carwhoReserved == car).Sum(point => point.distanceToNextPoint) >= 1.5f * (car.carDepth + 3f)));

            TelemetryTests.PIButton(scene, RewiredActions.Traffic_TrafficIntensityNone);

            Assert.Equal(new[] { 0f }, changes);
            Assert.Equal(0, Spawner().Amount);
            Assert.All(Spawner().TrafficCars, car =>
            {
                Assert.False(car.gameObject.activeSelf);
                Assert.Equal(new Vector3(0f, -500f, 0f), car.transform.position);
            });
            Assert.All(Spawner().manager.lanes[0].points, point => Assert.Null(point.carwhoReserved));

            // The ground deforms (as the other station sends it): the intensity is locked.
            EnvironmentCameraTests.FromTheServer(scene, NetMessageType.ENVIRONMENT_DEFORMABLE_SURFACE, new DeformableSurfaceMessage(true, default(ThicknessSnowMode)));
            TelemetryTests.PIButton(scene, RewiredActions.Traffic_TrafficIntensityHigh);

            Assert.Equal(0, Spawner().Amount);
            Assert.Equal(new[] { NetError.TRAFFIC }, errors.Select(error => error.errorId));
        }

        /// <summary>
        /// The instructor station's part, run on the other machine: booted behind the checks, its
        /// scenery with the trainee's traffic light (id 3).
        /// </summary>
        public static class InstructorStation
        {
            public static void Boot()
            {
                NetworkSyncTests.NetStation.BootInstructorBehindTheChecks();
                BootedSimulation.RegisterScenes(NetworkSyncTests.NetStation.Station, scenery =>
                {
                    BootedSimulation.Objects(scenery);
                    scenery.SceneryRadius = 300f;
                    AddTrafficLight(3);
                });
            }

            /// <summary>Its traffic cars, the lamps of its light that are on and whether oil is on its road.</summary>
            public static string Shown()
            {
                Transform lamps = Object.FindObjectOfType<LogicTrafficLight>().greenLight.transform.parent;
                return Spawner().TrafficCars.Length + " " + string.Join(" ", lamps.Cast<Transform>().Where(lamp => lamp.gameObject.activeSelf).Select(lamp => lamp.name))
                    + " " + NetworkSyncTests.NetStation.Scene.Resolve<IEnvironmentService>().EnvironmentConfig.ModifiersApplied.Any(m => m.ModifierType == TModifiers.OIL);
            }

            /// <summary>
            /// The station's traffic cars and their bodies (lit when their dip light is on) in their
            /// colour, the ambulance, crash, broken car, pedestrian and dog (the trainee's own, or the
            /// instructor's copies) by name (a copy's clone mark aside) and place to the metre.
            /// </summary>
            public static string Traffic()
            {
                string[] names = { "CarRoot", "CarModel", "AmbulanceRoot", "Crash", "BrokenCar", "Pedestrian", "Dog" };
                return string.Join(" ", Object.FindObjectsOfType<UnityEngine.Networking.NetworkIdentity>().Where(o => names.Contains(o.name.Split('(', '-')[0]))
                    .Select(o => new { name = o.name.Replace("(Clone)", "") + (o.GetComponent<SMKTrafficVehicleGraphicsDescriptor>()?.DipLight.gameObject.activeSelf == true ? " lit" : ""), p = o.transform.position, c = o.GetComponent<SMKTrafficVehicleGraphicsDescriptor>()?.CurrentColor })
                    .Select(o => o.name + string.Format("({0:0},{1:0},{2:0})", o.p.x, o.p.y, o.p.z) + o.c).OrderBy(o => o));
            }

            /// <summary>
            /// The cars whose own icon stands on the minimap where its camera, looking down, sees them.
            /// </summary>
            public static int CarsOnTheMinimap()
            {
                minimap.LogicMinimap map = NetworkSyncTests.NetStation.Scene.Resolve<IMiniMapService>().MiniMap;
                Vector3 centre = map.MinimapCamera.transform.position;
                var graphic = typeof(minimap.MinimapItem).GetField("Graphic", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                return Object.FindObjectsOfType<SMKTrafficAI>().Count(car =>
                {
                    var icon = (Component)graphic.GetValue(car.GetComponent<minimap.MinimapItem>());
                    Vector2 seen = new Vector2(car.transform.position.x - centre.x, car.transform.position.z - centre.z) * (100f / map.MinimapCamera.orthographicSize);
                    return icon != null && icon.transform.parent == map.MMUIRoot && Vector2.Distance(((RectTransform)icon.transform).anchoredPosition, seen) < 0.01f;
                });
            }

            /// <summary>The station's traffic pedestrians' walk (their animator's speed) and place, and their bodies' places.</summary>
            public static string Walkers()
            {
                return string.Join(" ", Object.FindObjectsOfType<SkinnedMeshRenderer>().Where(body => body.name.StartsWith("PedestrianMesh")).Select(body => body.transform.position.ToString()).Concat(Object.FindObjectsOfType<PedestrianController>()
                    .Select(walker => walker.transform.position + " " + walker.GetComponent<Animator>().GetFloat(Animator.StringToHash("Speed")))));
            }

            /// <summary>The environment's messages its network still hands on.</summary>
            public static int EnvironmentHandlers()
            {
                var net = (NetworkMessageService)NetworkSyncTests.NetStation.Station.Resolve<INetworkMessageService>();
                return new[] { NetMessageType.ENVIRONMENT_CHANGEPRESET, NetMessageType.ENVIRONMENT_DAYTIME_WEATHER }.Sum(type => net.clientHandlers.TryGetValue(type, out var handlers) ? handlers.Count : 0);
            }
        }

        /// <summary>
        /// The trainee's practice begun on its screens, its scenery with a traffic light; the
        /// instructor station, booted behind the checks, joins its session by its clicks. The
        /// instructor's station, with no traffic, shows the lamp the trainee's light sends and
        /// the oil the trainee's PI button puts on the road. The trainee's traffic cars stand at
        /// the instructor where the trainee has them, under their names, with their bodies in
        /// their colours, their icons on its
        /// minimap, and follow them; so do the crash, broken car, pedestrian and dog the PI's
        /// buttons place (the dog walks 5 m). At night the bodies light their dip lights there
        /// too; the PI's no-traffic click takes the cars off the road, and off the instructor's. Once the trainee ends its exercise, the instructor's environment takes no more of
        /// the trainee's changes.
        /// </summary>
        [Fact]
        public void TheJoinedInstructorStationShowsTheTraineesLampAndOilUntilTheExerciseEnds()
        {
            NetworkSyncTests.OtherMachine instructor = NetworkSyncTests.OtherMachine.Get();
            instructor.Run(nameof(NetworkSyncTests.NetStation.Shutdown));
            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.BehindTheLicence(boot);
            LogicTrafficLight light = null;
            BootedSimulation.RegisterScenes(boot, scenery =>
            {
                BootedSimulation.Objects(scenery);
                light = AddTrafficLight(3);
                // A draw that lays the two cars apart on the one lane they can take.
                UnityEngine.Random.InitState(2);
            });
            TraineeFlowTests.Click(TraineeFlowTests.Practice(boot.Resolve<IGUIService>()).AcceptButton.gameObject);
            TraineeFlowTests.TypeOnTheIdForm("52998224725");
            DiContainer scene = BootedSimulation.AwaitLoad();
            instructor.Run(typeof(InstructorStation), nameof(InstructorStation.Boot));
            NetworkSyncTests.JoinTheSession(instructor);

            TelemetryTests.PIButton(scene, RewiredActions.Environment_Oil);
            NetworkSyncTests.RunUntil(instructor, () => (string)instructor.Run(typeof(InstructorStation), nameof(InstructorStation.Shown)) == "0 " + light.LightOn() + " True");
            Assert.Equal(2, instructor.Run(typeof(InstructorStation), nameof(InstructorStation.EnvironmentHandlers)));

            // The trainee's cars, moved 20 m on by the traffic's physics, and what the PI's buttons place.
            Func<bool> sameTraffic = () => (string)instructor.Run(typeof(InstructorStation), nameof(InstructorStation.Traffic)) == InstructorStation.Traffic();
            NetworkSyncTests.RunUntil(instructor, sameTraffic);
            instructor.Run(nameof(NetworkSyncTests.NetStation.ShowMinimap));
            NetworkSyncTests.RunUntil(instructor, () => (int)instructor.Run(typeof(InstructorStation), nameof(InstructorStation.CarsOnTheMinimap)) == 2);
            foreach (TSTrafficAI car in Spawner().TrafficCars)
                car.transform.position += new Vector3(0f, 0f, 20f);
            NetworkSyncTests.RunUntil(instructor, () => sameTraffic() && (int)instructor.Run(typeof(InstructorStation), nameof(InstructorStation.CarsOnTheMinimap)) == 2);
            User(scene).Dynamics.VehicleBase.speed = 10f;
            foreach (string button in new[] { "Traffic/Accident", "Traffic/DamagedVehicle", "Traffic/Pedestrian", "Traffic/Dog" })
                instructor.Run(nameof(NetworkSyncTests.NetStation.ClickOnPIScreen), button);
            NetworkSyncTests.RunUntil(instructor, () => GameObject.Find("SpawnedEntitiesContainer").transform.childCount == 4);
            Vector3 dog = Object.FindObjectsOfType<CrossingEntityMovement>().Single(entity => entity.Type == TCrossingEntityType.dog).transform.position;
            NetworkSyncTests.RunUntil(instructor, () => sameTraffic() && Vector3.Distance(dog, Object.FindObjectsOfType<CrossingEntityMovement>().Single(entity => entity.Type == TCrossingEntityType.dog).transform.position) > 5f);
            // At night the cars' bodies light their dip lights; the PI's no-traffic click takes the cars off the road, and off its map.
            TelemetryTests.PIButton(scene, RewiredActions.Environment_SetTimeNight);
            NetworkSyncTests.RunUntil(instructor, () => sameTraffic() && InstructorStation.Traffic().Contains("CarModel lit(0,0,50)"));
            instructor.Run(nameof(NetworkSyncTests.NetStation.ClickOnPIScreen), "TrafficIntensity/None");
            NetworkSyncTests.RunUntil(instructor, () => sameTraffic() && !InstructorStation.Traffic().Contains("CarRoot") && (int)instructor.Run(typeof(InstructorStation), nameof(InstructorStation.CarsOnTheMinimap)) == 0);

            TraineeFlowTests.Click(((Component)boot.Resolve<IGUIService>().CurrentScreen).transform.Find("EndExercise").gameObject);
            NetworkSyncTests.RunUntil(instructor, () => (bool)instructor.Run(nameof(NetworkSyncTests.NetStation.ShowsMainMenu)));
            Assert.Equal(0, instructor.Run(typeof(InstructorStation), nameof(InstructorStation.EnvironmentHandlers)));
            Assert.Empty((List<string>)instructor.Field(nameof(NetworkSyncTests.NetStation.Exceptions)));
            instructor.Run(nameof(NetworkSyncTests.NetStation.Shutdown));
        }

        /// <summary>
        /// The trainee's traffic pedestrian walks over the crossing; at the joined instructor its
        /// copy walks too, where the trainee's is, its body with it.
        /// </summary>
        [Fact]
        public void TheTraineesTrafficPedestrianWalksAtTheJoinedInstructorStation()
        {
            NetworkSyncTests.OtherMachine instructor = NetworkSyncTests.OtherMachine.Get();
            instructor.Run(nameof(NetworkSyncTests.NetStation.Shutdown));
            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.BehindTheLicence(boot);
            BootedSimulation.RegisterScenes(boot, scenery =>
            {
                BootedSimulation.Objects(scenery);
                CrossingRoad(scenery);
            });
            TraineeFlowTests.Click(TraineeFlowTests.Practice(boot.Resolve<IGUIService>()).AcceptButton.gameObject);
            TraineeFlowTests.TypeOnTheIdForm("52998224725");
            BootedSimulation.AwaitLoad();
            instructor.Run(nameof(NetworkSyncTests.NetStation.BootInstructorBehindTheChecks));
            NetworkSyncTests.JoinTheSession(instructor);

            // The traffic's part: its path driving hands the pedestrian full throttle.
            TSTrafficAI pedestrian = Spawner().TrafficCars.Single(walker => walker.gameObject.activeSelf);
            TSTrafficAI.UpdateAIDelegate walk = pedestrian.OnUpdateAI;
            pedestrian.OnUpdateAI = (steering, brake, throttle, upsideDown) => walk(steering, brake, 1f, upsideDown);
            NetworkSyncTests.RunUntil(instructor, () => InstructorStation.Walkers() == "(55.0, 0.0, 0.0) (55.0, 0.0, 0.0) 1"
                && InstructorStation.Walkers() == (string)instructor.Run(typeof(InstructorStation), nameof(InstructorStation.Walkers)));
            Assert.Empty((List<string>)instructor.Field(nameof(NetworkSyncTests.NetStation.Exceptions)));
            instructor.Run(nameof(NetworkSyncTests.NetStation.Shutdown));
        }

        /// <summary>
        /// A scenery whose spawner lists pedestrians, its road (lane 1, 10 points east from the
        /// spawn point) ending in a turning connector (right of way 0) beside a straight one (right
        /// of way 1); lane 0, for pedestrians, the crossing: 4 points north from the straight
        /// connector's second point (x 55), which its first point crosses.
        /// </summary>
        internal static TSMainManager CrossingRoad(SceneryData scenery)
        {
            TSPoints.PointReference At(int lane, int connector, int point) => new TSPoints.PointReference { lane = lane, connector = connector, pointIndex = point };
            TSPoints Point(float x, float z, params TSPoints.PointReference[] nearby) => new TSPoints
            {
                point = new Vector3(x, 0f, z), distanceToNextPoint = 5f, nearbyPoints = nearby, otherConnectorsPoints = new TSPoints.PointReference[0]
            };
            TSLaneInfo Lane(int type, TSPoints[] points, params TSLaneConnector[] connectors) => new TSLaneInfo
            {
                points = points, connectors = connectors, conectorA = points[0].point - 5f * (points[1].point - points[0].point).normalized, maxSpeed = 50f,
                vehicleType = (TSLaneInfo.VehicleType)(1 << type), totalDistance = 5f * (points.Length - 1), trafficDensity = 1f
            };
            scenery.trafficSpawner.VehiclesIds[0].Id = TrafficVehicleInfo.Id.Pedestrian;
            TSMainManager road = scenery.trafficSpawner.manager;
            TSLaneInfo crossing = Lane((int)TSLaneInfo.VehicleType.Pedestrians, Enumerable.Range(0, 4).Select(i => Point(55f, 5f * i, At(0, -1, Math.Max(i - 1, 0)), At(0, -1, Math.Min(i + 1, 3)))).ToArray());
            crossing.points[0].otherConnectorsPoints = new[] { At(1, 1, 1) };
            road.lanes = new[]
            {
                crossing,
                Lane((int)TSLaneInfo.VehicleType.Car, Enumerable.Range(0, 10).Select(i => Point(5f * i, 0f, At(1, -1, Math.Max(i - 1, 0)), i < 9 ? At(1, -1, i + 1) : At(1, 0, 0))).ToArray(),
                    new TSLaneConnector { points = new[] { Point(50f, 0f, At(1, 0, 1), At(1, 1, 1)), Point(55f, -5f, At(1, 0, 0)) }, direction = TSLaneConnector.Direction.Right },
                    new TSLaneConnector { points = new[] { Point(50f, 0f, At(1, 1, 1)), Point(55f, 0f, At(1, 1, 0), At(1, 1, 2)), Point(60f, 0f, At(1, 1, 1)) }, priority = 1 })
            };
            return road;
        }

        /// <summary>
        /// The factory builds the scenery's pedestrians (a placeholder body from the pedestrian
        /// meshes) and the spawner puts one on the crossing, where it holds the straight connector's
        /// point that the crossing goes over; the trainee's truck, driven into the turning connector
        /// and on to that point, counts not giving way to the pedestrian (83) once.
        /// </summary>
        [Fact]
        public void APedestrianOnTheCrossingHoldsItsPointAndTheTruckTakingItCountsOnce()
        {
            TSMainManager road = null;
            DiContainer scene = Simulation(objects: scenery => road = CrossingRoad(scenery));
            var counted = new List<InfractionId>();
            scene.Resolve<IInfractionService>().SubscribeAnyInfraction(infraction => counted.Add(infraction.Id));

            TSTrafficAI pedestrian = Spawner().TrafficCars.Single(walker => walker.gameObject.activeSelf);
            Assert.Equal(TSLaneInfo.VehicleType.Pedestrians, pedestrian.myVehicleType);
            Assert.NotNull(pedestrian.GetComponentInChildren<SkinnedMeshRenderer>());
            Assert.Equal(road.lanes[0].points[0].point, pedestrian.transform.position);
            Frames(2);
            Assert.Same(pedestrian, road.lanes[1].connectors[1].points[1].carwhoReserved);

            Transform truck = User(scene).transform;
            VehicleTests.Drive.Body(User(scene), 10f);
            Frames(400, () => truck.position.x > 58f);
            Frames(200);

            Assert.Equal(new[] { InfractionId.PriorityNoRespectedInPedestrianCrossing }, counted);
        }

        [Fact]
        public void AnUnknownTrafficVehicleIsBuiltAsTheFirstConfiguredOne()
        {
            DiContainer scene = Simulation();
            GameObject built = null;

            scene.Resolve<ITrafficVehicleFactoryService>().Create(TrafficVehicleInfo.Id.Bus, vehicle => built = vehicle);

            Assert.Equal("CarRoot", built.name);
            Assert.NotNull(built.GetComponentInChildren<SMKTrafficVehiclePhysicsDescriptor>());
            Assert.Null(built.GetComponentInChildren<UnloadZoneContainer>());
        }

        [Fact]
        public void TheSpawnServiceSpawnsOnlyLoadedEntitiesAndHandsAReleasedInstanceOutAgain()
        {
            var spawn = Simulation().Resolve<ISpawnService>();
            var logged = new List<string>();
            Application.LogCallback log = (message, stack, type) => logged.Add(message);
            Application.logMessageReceived += log;

            var notLoaded = Assert.Throws<TellaDor.Exceptions.SMKException>(() => spawn.Spawn("PedestrianMesh.prefab"));
            GameObject first = null;
            spawn.SafeSpawn("PedestrianMesh.prefab", instance => first = instance);
            Frames(10, () => first != null);
            GameObject second = spawn.Spawn("PedestrianMesh.prefab");
            spawn.Release(first);
            bool releasedActive = first.activeSelf;
            GameObject third = spawn.Spawn("PedestrianMesh.prefab");
            spawn.GetEntity("NoSuchEntity.prefab", prefab => { });
            Frames(10);
            Application.logMessageReceived -= log;

            Assert.Equal(ErrorCodes.GROUP_SPAWN + "_" + ErrorCodes.CODE_SPAWN_GAMEOBJECT_NOT_AVAILABLE, notLoaded.FullErrorCode);
            Assert.Equal("PedestrianMesh.prefab", first.name);
            Assert.NotSame(first, second);
            Assert.False(releasedActive);
            Assert.Same(first, third);
            Assert.True(third.activeSelf);
            Assert.False(spawn.IsEntityAvailable("NoSuchEntity.prefab"));
            Assert.Contains(logged, message => message.Contains("Entity NoSuchEntity.prefab not found"));
        }

        #endregion

        #region Mining

        [Fact]
        public void DiggingLowersTheDeformableTerrainAndTheBucketsLoadGrows()
        {
            DeformableMeshZone zone = null;
            DiContainer scene = Simulation(MenuKey.KomatsuPC3000, scenery =>
            {
                Resources.Register("Mining/SandPileHeightMap", SandPileHeightMap());
                zone = Object.Instantiate(Resources.Load<GameObject>("Mining/SandZone")).GetComponent<DeformableMeshZone>();
            }, "MQ");
            MeshController tile = zone.ArrayMesh.Single();
            // As loaded (before the collider's first refresh, half a second after the build), the
            // tile's collider lies on the tile's grid, not at its origin.
            Assert.Equal(tile.HighResMesh.vertices.Select(v => new Vector2(v.x, v.z)), tile.GetComponent<MeshCollider>().sharedMesh.vertices.Select(v => new Vector2(v.x, v.z)));
            // The tiles are built flat and rise to the loaded heights over the terrain's first
            // updates.
            Frames(80);
            Vector3 top = tile.HighResMesh.vertices[10 * 21 + 10];
            float foot = zone.VertexArray[10, 2];
            Assert.Equal(3f, top.y, 3);
            var digger = User(scene).GetComponentInVehicle<SandManipulator>();
            digger.transform.parent.position = tile.transform.TransformPoint(top) + 0.5f * Vector3.down;
            var bucket = digger.GetComponentInParent<SandContainer>();

            // The excavator's bucket lever curls the bucket in: it digs.
            OnScreen(RewiredActions.Machinery_Bucket, 1f);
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

            OnScreen(RewiredActions.Machinery_Bucket, 0f);
            UnityPlayer.Frame();
            Assert.Equal(TContainerState.HOLD, digger.GetContainerState());
            OnScreen(RewiredActions.Machinery_Bucket, -1f);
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
        private static DiContainer StartMiningScene(out SandContainer truckBox, out UnloadZoneChecker checker, out RigidBodyObservable callZone, string vehicleType = MenuKey.KomatsuHD985)
        {
            RigidBodyObservable zone = null;
            DiContainer scene = Simulation(vehicleType, scenery => zone = CallZone(), "MQ");
            Frames(10);
            truckBox = User(scene).GetComponentInVehicle<SandContainer>();
            checker = User(scene).GetComponentInVehicle<UnloadZoneChecker>();
            callZone = zone;
            return scene;
        }

        /// <summary>A scenery's dumper call zone: its trigger calls dumpers on lane 1.</summary>
        private static RigidBodyObservable CallZone()
        {
            var zone = new GameObject("DumperCallZone").AddComponent<RigidBodyObservable>();
            zone.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            zone.gameObject.AddComponent<DumperCallZoneDescriptor>().LaneID = 1;
            return zone;
        }

        /// <summary>
        /// A mining practice chosen on the product's screens, its scenery holding a dumper call
        /// zone, ended by its in-game end button: the scene ends with nothing thrown, down to its
        /// first scene service (the spawn points), and the next practice loads and runs.
        /// </summary>
        [Fact]
        public void AMiningPracticeWithACallZoneEndsWholeAndTheNextOneLoadsAndRuns()
        {
            DiContainer boot = BootedSimulation.Boot("MQ");
            var exceptions = new List<string>();
            Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Exception) exceptions.Add(message + stack); };
            var gui = boot.Resolve<IGUIService>();
            BootedSimulation.BehindTheLicence(boot);
            for (int practice = 0; practice < 2; practice++)
            {
                TraineeFlowTests.Click(TraineeFlowTests.Practice(gui).AcceptButton.gameObject);
                BootedSimulation.RegisterScenes(boot, scenery =>
                {
                    BootedSimulation.Objects(scenery);
                    CallZone();
                }, scenery: boot.Resolve<IContextService>().CurrentExerciseParameteres[ExerciseParamKeys.PARAM_SCENARIO]);
                TraineeFlowTests.TypeOnTheIdForm("52998224725");
                DiContainer scene = BootedSimulation.AwaitLoad();
                Assert.True(BootedSimulation.Loaded, BootTests.ShownPopup(boot)?.message.text);
                Frames(10);
                Assert.True(User(scene).IsReady);
                Assert.Empty(exceptions);
                if (practice == 1) break;
                TraineeFlowTests.Click(((Component)gui.CurrentScreen).transform.Find("EndExercise").gameObject);
                UnityPlayer.Run(3);
                Assert.Empty(exceptions);
                Assert.False(scene.Resolve<ISpawnPointService>().IsServiceReady);
            }
        }

        /// <summary>
        /// The user vehicle's body collider (tagged Player), which the physics reports entering a zone.
        /// </summary>
        private static Collider Body(DiContainer scene)
        {
            return User(scene).Physics.GetComponentsInChildren<Collider>().Single(body => body.CompareTag("Player"));
        }

        [Fact]
        public void TheUserEnteringADumperCallZoneCallsAWaitingDumperOntoTheZonesLaneAndSandUnloadedIntoItCounts()
        {
            DiContainer scene = StartMiningScene(out SandContainer truckBox, out UnloadZoneChecker checker, out RigidBodyObservable callZone);
            var mining = scene.Resolve<IMiningOperationsService>();
            TSTrafficAI[] dumpers = GameObject.Find("CargoDumpers").GetComponentsInChildren<TSTrafficAI>(true);
            Assert.Equal(3, dumpers.Length);
            Assert.All(dumpers, dumper => Assert.False(dumper.gameObject.activeSelf));
            Collider player = Body(scene);

            callZone.SendMessage("OnTriggerEnter", player);
            Frames(30);

            TSTrafficAI called = dumpers.Single(dumper => dumper.gameObject.activeSelf);
            Assert.Equal(Spawner().manager.lanes[1].conectorA, called.transform.position);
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

        /// <summary>The horn sounded as soon as a called dumper appears sends it off under physics.</summary>
        [Fact]
        public void TheHornAsTheCalledDumperAppearsSendsItOff()
        {
            DiContainer scene = StartMiningScene(out _, out _, out RigidBodyObservable callZone);
            callZone.SendMessage("OnTriggerEnter", Body(scene));
            Tap(RewiredActions.Vehicle_Horn);
            Frames(30);

            TSTrafficAI called = GameObject.Find("CargoDumpers").GetComponentsInChildren<TSTrafficAI>().Single();
            Assert.True(scene.Resolve<IMiningOperationsService>().GetCargoDumperSpawnerManager().DumperIsLeaving);
            Assert.False(called.GetComponent<Rigidbody>().isKinematic);
        }

        [Fact]
        public void SandTheExcavatorPoursOverACalledDumpersBoxCountsOnIt()
        {
            DiContainer scene = StartMiningScene(out SandContainer bucket, out UnloadZoneChecker digger, out RigidBodyObservable callZone, MenuKey.KomatsuPC3000);
            callZone.SendMessage("OnTriggerEnter", Body(scene));
            Frames(30);
            bucket.SetCargo(50f, TCargoType.Sand);

            // The bucket over the dumper's box, its lever pushed out: it pours.
            digger.SendMessage("OnTriggerEnter", Object.FindObjectOfType<UnloadZoneContainer>().GetComponent<Collider>());
            OnScreen(RewiredActions.Machinery_Bucket, -1f);
            Frames(10);

            Assert.Equal(0f, bucket.GetCargo());
            Assert.Equal(50f, scene.Resolve<IMiningOperationsService>().GetCargoManager().SandUnloadedOnDumper, 3);
        }

        [Fact]
        public void TheCargoButtonsSetTheTrucksSandLoad()
        {
            DiContainer scene = StartMiningScene(out SandContainer truckBox, out UnloadZoneChecker checker, out RigidBodyObservable callZone);
            var loads = new List<float>();
            // The box's sand shows the load: its animator at the load's share of its clip.
            Animator sand = User(scene).GetComponentsInChildren<Animator>().Single(animator => animator.name == "Sand");

            foreach (int button in new[] { 166, 168, 167, 164 })
            {
                Tap(button);
                loads.Add(truckBox.GetCargo());
                loads.Add(100f * sand.GetCurrentAnimatorStateInfo(0).normalizedTime);
            }

            Assert.Equal(new[] { 50f, 50f, 100f, 100f, 25f, 25f, 0f, 0f }, loads);
            Assert.Equal(TCargoType.Sand, truckBox.CargoType);
        }

        [Fact]
        public void ADumperThatReachesTheEndOfItsLaneGoesBackToThePoolAndTheNextCallTakesAnother()
        {
            DiContainer scene = StartMiningScene(out SandContainer truckBox, out UnloadZoneChecker checker, out RigidBodyObservable callZone);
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
            Assert.Equal(Spawner().manager.lanes[1].conectorA, next.transform.position);
        }

        [Fact]
        public void CargoLeavingTheTruckAwayFromAnyZoneOrRocksOverASandDumperCountNowhere()
        {
            DiContainer scene = StartMiningScene(out SandContainer truckBox, out UnloadZoneChecker checker, out RigidBodyObservable callZone);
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

            ISceneryCargoManager cargo = scene.Resolve<IMiningOperationsService>().GetCargoManager();
            Assert.Equal(0f, cargo.SandUnloadedOnDumper);
            Assert.Equal(0f, cargo.RocksUnloadedOnDumper);
            Assert.Equal(0f, cargo.CargoInVehicle);
        }

        #endregion

        #region Installers

        [Fact]
        public void TheMiningInstallerBindsOneServiceUnderBothContractsAndALodFactoryThatBuildsWithItsContainer()
        {
            DiContainer scene = Simulation(MenuKey.KomatsuHD985, product: "MQ");

            var mining = scene.Resolve<IMiningOperationsService>();
            Assert.IsType<MiningOperationsService>(mining);
            Assert.Contains(mining, scene.Resolve<List<ISceneService>>());
            Assert.Single(Object.FindObjectsOfType<MiningOperationsService>());
            var zone = Object.Instantiate(Resources.Load<GameObject>("Mining/SandZone")).GetComponent<DeformableMeshZone>();
            DeformableMeshLODController lod = scene.Resolve<DeformableMeshLODFactory>().Create(zone);
            Assert.Same(zone.gameObject, lod.gameObject);
            Assert.Same(zone, lod.MeshZone);
            Assert.NotNull(lod.GetComponent<MeshFilter>());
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
