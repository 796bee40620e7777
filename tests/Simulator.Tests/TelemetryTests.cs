using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Perception;
using Perception.Awareness;
using Perception.Sensor;
using TellaDor.Configuration;
using TellaDor.ParameterDB;
using TellaDor.Exceptions;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using TellaDor.Services.Telemetry;
using TellaDor.SimulatorModes;
using UnityEngine;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// The live data bus as its installer binds it, the telemetry columns and panels that read it,
    /// perception's sensors fed by awareness, and the infraction detectors.
    /// </summary>
    [Collection("Unity")]
    public class TelemetryTests : IDisposable
    {
        public void Dispose()
        {
            SMKMonoInstaller.Configuration = null;
            SMKMonoInstaller.SimMode = null;
        }

        #region Data bus and telemetry (J13)

        /// <summary>
        /// A scene whose context runs the data bus installer with the data folder's prefab, for a
        /// product of the data folder in a simulator mode.
        /// </summary>
        private static DiContainer InstallDataBus(string product, Mode mode)
        {
            UnityPlayer.Reset();
            Application.dataPath = BootScene.FindDataPath();
            // The product's own IsPI; the scene services it orders are the data bus alone.
            ProductModelFromFile model = ProductModelFromFile.Load(product, "ES");
            IProductModel productModel = GuiServiceTests.Fake<IProductModel>.With(("get_IsPI", a => model.IsPI),
                ("get_SceneInitializationOrder", a => new List<Type> { typeof(IDataBusService) }));
            SMKMonoInstaller.Configuration = GuiServiceTests.Fake<IConfiguration>.With(("get_ProductModel", a => productModel));
            SMKMonoInstaller.SimMode = new SimulatorModes { Mode = mode };
            ProjectContext.Instance.Container.Bind<ServiceHelper>().AsSingle();

            GameObject root = new GameObject("Scene");
            root.SetActive(false);
            DataBusInstaller installer = root.AddComponent<DataBusInstaller>();
            installer.dataBusService = Resources.Load<GameObject>("DataBusService");
            SceneContext context = root.AddComponent<SceneContext>();
            context.Installers = new MonoInstaller[] { installer };
            root.SetActive(true);
            return context.Container;
        }

        private static IDataBusService LiveBus()
        {
            DiContainer container = InstallDataBus("ST", Mode.Simulation);
            IDataBusService bus = container.Resolve<IDataBusService>();
            UnityPlayer.Frame();
            bus.InitializeInScene(null);
            return bus;
        }

        [Fact]
        public void TheLiveBusFromItsPrefabCarriesAWrittenValueToItsTelemetryColumns()
        {
            DiContainer container = InstallDataBus("ST", Mode.Simulation);

            IDataBusService bus = container.Resolve<IDataBusService>();
            Assert.IsType<LiveDataBusService>(bus);
            Assert.Same(bus, container.ResolveAll<ISceneService>().Single());
            UnityPlayer.Frame();
            Assert.Single(UnityEngine.Object.FindObjectsOfType<LiveDataBusService>());
            bus.InitializeInScene(null);
            Assert.True(bus.IsServiceReady);

            List<TelemetryData> columns = TelemetryConfig.GetConfig(bus, null).ToList();
            bus.Write(DataBusKey.Velocity, 12.5f);
            bus.Write(DataBusKey.UserPosition, new Vector3(1f, 2.5f, -3f));

            Assert.Equal(12.5f, TelemetryConfig.GetDataForId(TelemetryId.Velocity).ToValueFloat());
            Assert.Equal("12,5", TelemetryConfig.GetDataForId(TelemetryId.Velocity).ToValueString());
            Assert.Equal("1;2,5;-3", TelemetryConfig.GetDataForId(TelemetryId.UserPosition).ToValueString());
            Assert.Equal("PosX;PosY;PosZ", columns[0].ToHeaderString());
            Assert.Equal("0", TelemetryConfig.GetDataForId(TelemetryId.HandBrake).ToValueString());
        }

        /// <summary>
        /// The truck of the data folder's vehicle catalogue, read from the data folder.
        /// </summary>
        private static VehicleDatabase.UserVehicleHelper Truck()
        {
            DiContainer database = new DiContainer();
            database.Bind<IVehicleDatabaseService>().To<VehicleDatabaseService>().FromPrefabResource("VehicleDatabase").AsSingle();
            IVehicleDatabaseService vehicles = database.Resolve<IVehicleDatabaseService>();
            vehicles.GlobalInitialization();
            return vehicles.GetByMenuKey(VehicleDatabase.MenuKey.Truck_with_Trailer);
        }

        /// <summary>
        /// The scene's telemetry service over the bus for the main vehicle, writing through the
        /// persistent service into a folder of its own, read through the global telemetry service.
        /// </summary>
        private static (ITelemetryService telemetry, GlobalTelemetryService global, DiContainer container, string folder) Telemetry(IDataBusService bus, VehicleDatabase.UserVehicleHelper vehicle)
        {
            string folder = Path.Combine(Path.GetTempPath(), "telemetry-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            DiContainer container = new DiContainer();
            container.Bind<IDataBusService>().FromInstance(bus);
            container.Bind<IConfiguration>().FromInstance(GuiServiceTests.Fake<IConfiguration>.With(("GetStrValue", a => folder)));
            container.Bind<IPersistentService>().To<BasicPersistentService>().AsSingle();
            container.Bind<VehicleDynamics.IVehicleService>().FromInstance(GuiServiceTests.Fake<VehicleDynamics.IVehicleService>.With(("get_StaticInfo", a => vehicle)));
            GlobalTelemetryService global = new GlobalTelemetryService();
            container.Bind<IGlobalTelemetryService>().FromInstance(global);
            container.Bind(typeof(ITelemetryService), typeof(ITickable)).To<TelemetryService>().AsSingle();
            return (container.Resolve<ITelemetryService>(), global, container, folder);
        }

        private static string[][] TelemetryFile(DiContainer container, string folder)
        {
            container.Resolve<IPersistentService>().Dispose();
            string[][] lines = File.ReadAllLines(Directory.GetFiles(folder, "Telemetry_*.txt").Single()).Select(line => line.Split(';')).ToArray();
            Directory.Delete(folder, true);
            return lines;
        }

        [Fact]
        public void AValueOnTheLiveBusReachesTheTelemetryFileAndTheGlobalTelemetry()
        {
            IDataBusService bus = LiveBus();
            var (telemetry, global, container, folder) = Telemetry(bus, Truck());

            telemetry.InitializeInScene(null);
            bus.Write(DataBusKey.Velocity, 42.5f);
            bus.Write(DataBusKey.HandBrake, true);
            container.Resolve<ITickable>().Tick();

            Assert.Equal(42.5f, global.GetValue(TelemetryId.Velocity));
            Assert.Equal(1f, global.GetValue(TelemetryId.HandBrake));
            string[][] lines = TelemetryFile(container, folder);
            string[] header = lines[0];
            Assert.Equal(2, lines.Length);
            Assert.Equal(header.Length, lines[1].Length);
            Assert.Equal("42,5", lines[1][Array.IndexOf(header, "Speed")]);
            Assert.Equal("1", lines[1][Array.IndexOf(header, "HandBrake")]);

            telemetry.OnExerciseEndInScene();
            Assert.False(global.AmSubscribedToService());
        }

        [Fact]
        public void TheVehiclesTelemetryFilterLeavesItsColumnsOutOfTheFileAndTheReads()
        {
            IDataBusService bus = LiveBus();
            VehicleDatabase.UserVehicleHelper truck = Truck();
            TelemetryFilter filter = ScriptableObject.CreateInstance<TelemetryFilter>();
            filter.idsToAvoid = new List<int> { TelemetryId.Velocity.Id };
            VehicleDatabase.DataModel.VariableDefinition telemetryFilter = new VehicleDatabase.DataModel.VariableDefinition
            {
                id = VehicleDatabase.VariableId.Telemetry,
                VarType = VehicleDatabase.DataModel.VariableDefinition.VariableType.Object
            };
            truck.UserVehicle.values.Write(telemetryFilter, filter);
            var (telemetry, global, container, folder) = Telemetry(bus, truck);

            telemetry.InitializeInScene(null);
            bus.Write(DataBusKey.Velocity, 42.5f);
            container.Resolve<ITickable>().Tick();

            float value;
            Assert.False(global.TryGetValue(TelemetryId.Velocity, out value));
            Assert.True(global.TryGetValue(TelemetryId.HandBrake, out value));
            Assert.DoesNotContain("Speed", TelemetryFile(container, folder)[0]);
        }

        [Fact]
        public void TheInstructorReplayingBindsTheReplayBusAndNoSceneService()
        {
            DiContainer container = InstallDataBus("STPI", Mode.Replay);

            Assert.IsType<ReplayDataBusService>(container.Resolve<IDataBusService>());
            Assert.Empty(container.ResolveAll<ISceneService>());
        }

        [Fact]
        public void TheTraineeReplayingKeepsTheLiveBus()
        {
            DiContainer container = InstallDataBus("ST", Mode.Replay);

            Assert.IsType<LiveDataBusService>(container.Resolve<IDataBusService>());
        }

        [Fact]
        public void ChangeSubscribersHearOnlyNewValuesAndBeforeTheWriteSubscribers()
        {
            IDataBusService bus = LiveBus();
            List<string> heard = new List<string>();
            bus.SubscribeOnChangeValue(DataBusKey.Gear, o => heard.Add("change " + o.Value));
            bus.SubscribeOnWriteValue(DataBusKey.Gear, o => heard.Add("write " + o.Value));

            bus.Write(DataBusKey.Gear, 1);
            bus.Write(DataBusKey.Gear, 1);
            bus.Write(DataBusKey.Gear, 2);

            Assert.Equal(new[] { "change 1", "write 1", "write 1", "change 2", "write 2" }, heard);
        }

        [Fact]
        public void ASecondLiveBusReportsItselfInstancedTwiceAndIsNotReady()
        {
            IDataBusService first = LiveBus();
            ServiceHelper helper = ProjectContext.Instance.Container.Resolve<ServiceHelper>();
            LiveDataBusService second = ProjectContext.Instance.Container.InstantiatePrefab(Resources.Load<GameObject>("DataBusService")).GetComponent<LiveDataBusService>();
            UnityPlayer.Frame();
            List<int> failure = new List<int>();
            second.OnServiceFailed += (service, group, code, reason) => failure.AddRange(new[] { group, code });

            second.InitializeInScene(null);

            Assert.Equal(2, helper.GetInstanceCounter(second));
            Assert.Equal(new[] { SMKError.ERROR_TELLADOR, ErrorCode.SERVICE_INSTANCED_TWICE }, failure);
            Assert.False(second.IsServiceReady);
        }

        [Fact]
        public void EveryKeyIsItsOwnEntryOnTheBus()
        {
            IDataBusService bus = LiveBus();
            TelemetryConfig.GetConfig(bus, null).ToList();
            bus.Write(DataBusKey.VelocityNormalized, 0.25f);

            bus.Write(DataBusKey.EspEngaged, true);
            bus.Write(DataBusKey.CargoInVehicle, 3f);

            Assert.Equal(0.25f, TelemetryConfig.GetDataForId(TelemetryId.VelocityNormalized).ToValueFloat());
            Assert.Equal(0f, TelemetryConfig.GetDataForId(TelemetryId.RotaryLight).ToValueFloat());
            List<DataBusKey> keys = ReflectionUtils.GetAllPublicStaticFieldsInType<DataBusKey>();
            Assert.Equal(keys.Count, keys.Select(k => k.id).Distinct().Count());
        }

        [Fact]
        public void CombinedColumnsGiveTheEngagedAidAndTheBlinkerSide()
        {
            IDataBusService bus = LiveBus();
            TelemetryConfig.GetConfig(bus, null).ToList();
            TelemetryData asr = TelemetryConfig.GetDataForId(TelemetryId.Asr);
            TelemetryData indicators = TelemetryConfig.GetDataForId(TelemetryId.Indicators);

            bus.Write(DataBusKey.Asr, true);
            Assert.Equal(1f, asr.ToValueFloat());
            bus.Write(DataBusKey.AsrEngaged, true);
            Assert.Equal(2f, asr.ToValueFloat());
            Assert.Equal("2", asr.ToValueString());

            bus.Write(DataBusKey.RightBlinkerLights, true);
            Assert.Equal(2f, indicators.ToValueFloat());
            Assert.Equal("1", indicators.ToValueString());
        }

        [Fact]
        public void TheSteerSpeedColumnIsTheSteerPositionsChangePerSecond()
        {
            IDataBusService bus = LiveBus();
            TelemetryConfig.GetConfig(bus, null).ToList();
            bus.Write(DataBusKey.SteerPosition, 0.2f);
            UnityPlayer.FrameDeltaTime = 0.25f;
            UnityPlayer.Frame();

            bus.Write(DataBusKey.SteerPosition, 0.5f);

            Assert.Equal(1.2f, TelemetryConfig.GetDataForId(TelemetryId.SteerSpeed).ToValueFloat(), 4);
        }

        [Fact]
        public void AGraphPanelPlotsWhileASceneTelemetryServiceIsSubscribed()
        {
            UnityPlayer.Reset();
            DiContainer container = new DiContainer();
            GlobalTelemetryService global = new GlobalTelemetryService();
            container.Bind<IGlobalTelemetryService>().FromInstance(global);
            global.GlobalInitialization();
            GameObject panel = new GameObject("SnowVolumeGraph");
            Graph graph = panel.AddComponent<Graph>();
            container.InstantiateComponent(typeof(Graph).Assembly.GetType("TellaDor.HUD.SnowVolumeGraphManager"), panel);
            UnityPlayer.Run(30);
            Assert.Null(graph.GetChannel(0));

            DummyTelemetryService scene = new DummyTelemetryService();
            global.SubscribeTelemetryService(scene);
            scene.InitializeInScene(null);
            UnityPlayer.Run(60);

            Assert.True(global.AmSubscribedToService());
            Assert.InRange(graph.GetChannel(0).points.Count, 3, 4);
            Assert.True(graph.GetChannel(0).isVisible);

            global.UnsubscribeTelemetryService();
            int plotted = graph.GetChannel(0).points.Count;
            UnityPlayer.Run(60);

            Assert.Equal(plotted, graph.GetChannel(0).points.Count);
            Assert.False(graph.GetChannel(0).isVisible);
            Assert.Equal(0f, global.GetValue(TelemetryId.SnowVolume));
        }

        #endregion

        #region Perception (J14)

        /// <summary>
        /// A vehicle tagged Player with its consciousness, a collider awareness seeing layer 9 and a
        /// stop-trigger sensor fed with its sight stimuli, as the vehicle perception controller
        /// joins them; a stop trigger ahead on layer 9, turned by the given angle.
        /// </summary>
        private static (StopTriggerSensor sensor, ColliderAwareness awareness, Collider vehicle, GameObject trigger) StopScene(float triggerYaw)
        {
            UnityPlayer.Reset();
            GameObject vehicle = new GameObject("Vehicle");
            vehicle.tag = "Player";
            Collider body = vehicle.AddComponent<BoxCollider>();
            ConsciousnessController consciousness = vehicle.AddComponent<ConsciousnessController>();
            consciousness.Init();
            GameObject sight = new GameObject("Sight");
            sight.transform.parent = vehicle.transform;
            ColliderAwareness awareness = sight.AddComponent<ColliderAwareness>();
            awareness.layerMask = 1 << 9;
            StopTriggerSensor sensor = new StopTriggerSensor { enabled = true };
            sensor.Init(consciousness.GetSightStimuli());

            GameObject trigger = new GameObject("StopTrigger");
            trigger.layer = 9;
            trigger.transform.position = new Vector3(0f, 0f, 10f);
            trigger.transform.rotation = Quaternion.Euler(0f, triggerYaw, 0f);
            trigger.AddComponent<MultiTag>().Tags.Add(Tags.StopTrigger);
            trigger.AddComponent<BoxCollider>().isTrigger = true;
            trigger.AddComponent<RigidBodyObservable>();
            return (sensor, awareness, body, trigger);
        }

        [Fact]
        public void AStopTriggerInSightFacedAheadTellsTheVehicleEnteringAndLeavingIt()
        {
            var (sensor, awareness, vehicle, trigger) = StopScene(10f);
            List<string> heard = new List<string>();
            sensor.onStopTriggerEnterFromRightAngle += () => heard.Add("enter");
            sensor.onStopTriggerExit += () => heard.Add("exit");
            UnityPlayer.Frame();

            awareness.SendMessage("OnTriggerEnter", trigger.GetComponent<Collider>());
            UnityPlayer.Frame();
            sensor.Update();
            trigger.SendMessage("OnTriggerEnter", vehicle);
            trigger.SendMessage("OnTriggerExit", vehicle);

            Assert.Equal(new[] { "enter", "exit" }, heard);
        }

        [Fact]
        public void AStopTriggerSeenAcrossOrFromADisabledSensorTellsNothing()
        {
            var (sensor, awareness, vehicle, trigger) = StopScene(90f);
            int heard = 0;
            sensor.onStopTriggerEnterFromRightAngle += () => heard++;
            UnityPlayer.Frame();
            awareness.SendMessage("OnTriggerEnter", trigger.GetComponent<Collider>());
            UnityPlayer.Frame();
            sensor.Update();
            trigger.SendMessage("OnTriggerEnter", vehicle);

            trigger.transform.rotation = Quaternion.identity;
            sensor.enabled = false;
            sensor.Update();
            trigger.SendMessage("OnTriggerEnter", vehicle);

            Assert.Equal(0, heard);
        }

        [Fact]
        public void TheBlindSpotTellsTheSideOfAnEntityWithinItsDistanceAndAngles()
        {
            UnityPlayer.Reset();
            GameObject vehicle = new GameObject("Vehicle");
            ConsciousnessController consciousness = vehicle.AddComponent<ConsciousnessController>();
            consciousness.Init();
            ColliderAwareness awareness = vehicle.AddComponent<ColliderAwareness>();
            awareness.layerMask = 1 << 9;
            BlindSpotSensor sensor = new BlindSpotSensor { enabled = true, maxDistance = 5f, blindSpotAngle = new Vector2(100f, 170f) };
            sensor.Init(consciousness.GetSightStimuli());
            GameObject car = new GameObject("Car");
            car.layer = 9;
            car.AddComponent<BoxCollider>();
            car.transform.position = new Vector3(-2f, 0f, -2f);
            UnityPlayer.Frame();

            awareness.SendMessage("OnTriggerEnter", car.GetComponent<Collider>());
            UnityPlayer.Frame();
            sensor.Update();
            Assert.True(sensor.detectedOnTheLeft);
            Assert.False(sensor.detectedOnTheRight);

            car.transform.position = new Vector3(2f, 0f, 2f);
            UnityPlayer.Frame();
            sensor.Update();
            Assert.False(sensor.detectedEntity);
        }

        [Fact]
        public void ProximityTellsEntitiesOfTheAskedTagsWithinTheDistanceOfTheirSide()
        {
            UnityPlayer.Reset();
            GameObject vehicle = new GameObject("Vehicle");
            ConsciousnessController consciousness = vehicle.AddComponent<ConsciousnessController>();
            consciousness.Init();
            ColliderAwareness awareness = vehicle.AddComponent<ColliderAwareness>();
            awareness.layerMask = 1 << 9;
            ProximitySensor sensor = new ProximitySensor { enabled = true };
            sensor.Init(consciousness.GetSightStimuli());
            GameObject worker = new GameObject("Operator");
            worker.layer = 9;
            worker.AddComponent<MultiTag>().Tags.Add(Tags.MineOperator);
            worker.AddComponent<BoxCollider>();
            worker.transform.position = new Vector3(-3f, 0f, 0f);
            UnityPlayer.Frame();
            awareness.OnTriggerEnter(worker.GetComponent<Collider>());
            UnityPlayer.Frame();
            List<Tags> operators = new List<Tags> { Tags.MineOperator };
            Vector2 around = new Vector2(0f, 180f);

            Assert.True(sensor.HasEntitiesOfTypesAround(operators, around, 1f, 4f));
            Assert.False(sensor.HasEntitiesOfTypesAround(operators, around, 4f, 1f));
            Assert.False(sensor.HasEntitiesOfTypesAround(new List<Tags> { Tags.MineCrusher }, around, 4f, 4f));
            Assert.False(sensor.HasEntitiesOfTypesAround(operators, new Vector2(0f, 45f), 4f, 4f));
        }

        #endregion

        #region Infractions (J15)

        /// <summary>
        /// The vehicle event log of the simulation scene, asked for once the scene has its vehicles,
        /// logs the user vehicle's spawn with its position.
        /// </summary>
        [Fact]
        public void TheVehicleEventLogOfTheSceneLogsTheUserVehiclesSpawn()
        {
            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.Login(boot);
            DiContainer scene = BootedSimulation.Load(boot);
            var vehicleService = scene.Resolve<VehicleDynamics.IVehicleService>();
            var logged = new List<EventHistoryLog>();
            scene.Resolve<TellaDor.EventLog.IEventFactory>().OnEvent += logged.Add;

            vehicleService.Spawn();
            for (int frame = 0; frame < 10 && vehicleService.IsSpawning; frame++)
            {
                UnityPlayer.Frame();
            }

            EventHistoryLog spawn = Assert.Single(logged);
            Assert.Equal("100", spawn.Id);
            Assert.EndsWith(vehicleService.MainVehicle.Dynamics.VehicleTransform.Position.ToString(), spawn.Body);
        }

        /// <summary>
        /// The infraction service as the scene's infraction installer binds it, its detectors from
        /// the data's infractions prefab: the main vehicle's collision is recorded as one infraction,
        /// counted in the statistics and logged with its description.
        /// </summary>
        [Fact]
        public void ACollisionDetectedIsRecordedByTheServiceCountedInTheStatisticsAndLogged()
        {
            UnityPlayer.Reset();
            // No product's scene order: the services' instance counts start empty, whatever a test before left.
            SMKMonoInstaller.Configuration = null;
            Application.dataPath = BootScene.FindDataPath();
            ResultDB results = ResultDB.LoadConfigFile(Path.Combine(Application.dataPath, "configuration", "resultparamdb.xml"));
            VehicleDatabase.UserVehicleHelper truck = Truck();
            LoadComplete loadComplete = null;
            var contextObject = new GameObject("SceneContext");
            contextObject.SetActive(false);
            var context = contextObject.AddComponent<SceneContext>();
            var bindings = contextObject.AddComponent<SceneTests.StartInstaller>();
            bindings.bind = container =>
            {
                container.Bind<ServiceHelper>().AsSingle();
                container.Bind<VehicleDynamics.IVehicleService>().FromInstance(GuiServiceTests.Fake<VehicleDynamics.IVehicleService>.With(("get_StaticInfo", a => truck)));
                container.Bind<ISceneryService>().FromInstance(GuiServiceTests.Fake<ISceneryService>.With(("get_SceneryData", a => new GameObject("Scenery").AddComponent<SceneryData>())));
                container.Bind<IOrchestrator>().FromInstance(GuiServiceTests.Fake<IOrchestrator>.With(("add_OnLoadComplete", a => loadComplete = (LoadComplete)a[0])));
                container.Bind<IConfiguration>().FromInstance(GuiServiceTests.Fake<IConfiguration>.With(("get_ResultsParametersDB", a => results)));
            };
            context.Installers = new MonoInstaller[] { bindings, UnityEngine.Object.Instantiate(Resources.Load<GameObject>("InfractionInstaller")).GetComponent<InfractionInstaller>() };
            contextObject.SetActive(true);
            IInfractionService service = context.Container.Resolve<IInfractionService>();
            StatistInfractionCounter collisions = new StatistInfractionCounter("Collisions", InfractionId.Collision, service);
            collisions.SubscribeBus(null);
            List<InfractionHistoryLog> log = new List<InfractionHistoryLog>();
            service.SubscribeAnyInfraction(infraction => log.Add(new DrivingErrorHistoryLog(infraction)));

            service.InitializeInScene(null);
            loadComplete();
            UnityPlayer.Run(2);
            // The collision detector's OnCollision action sets its variable when the vehicle collides.
            UnityEngine.Object.FindObjectOfType<PlayMakerFSM>().FsmVariables.GetFsmBool("Collision").Value = true;
            UnityPlayer.Run(20);

            Assert.True(service.IsServiceReady);
            Assert.Equal(1, service.Count(Category.Infraction));
            Assert.Equal(1, collisions.GetResponse());
            Assert.Equal(new[] { "032" }, log.Select(entry => entry.InfractionErrorId));
            Assert.Equal(results.Parameters.Find(x => x.key.Equals("RESULTS_INFRACTIONS")).GetDescriptionById("032"), log[0].InfractionBody);
            Assert.False(string.IsNullOrEmpty(log[0].InfractionBody));
        }

        /// <summary>
        /// An infraction detector of the test data: an FSM whose Infraction action hands the
        /// variable Infringing to the detector every frame; initialised as the infraction service
        /// initialises its detectors.
        /// </summary>
        private static (InfractionFSM detector, PlayMakerFSM fsm, List<InfractionId> fired) Detector(string prefab)
        {
            UnityPlayer.Reset();
            Application.dataPath = Path.Combine(AppContext.BaseDirectory, "Data");
            GameObject go = new DiContainer().InstantiatePrefabResource(prefab);
            InfractionFSM detector = go.GetComponent<InfractionFSM>();
            List<InfractionId> fired = new List<InfractionId>();
            detector.OnInfraction += infraction => fired.Add(infraction.infractionId);
            detector.Init();
            return (detector, go.GetComponent<PlayMakerFSM>(), fired);
        }

        [Fact]
        public void AContinuousInfractionFiresOnceWhenTheConditionHasHeldAndAgainAfterItClears()
        {
            var (detector, fsm, fired) = Detector("ContinuousInfractionDetector");
            UnityPlayer.Run(5);

            fsm.FsmVariables.GetFsmBool("Infringing").Value = true;
            UnityPlayer.Run(3);
            Assert.Empty(fired);
            UnityPlayer.Run(30);
            Assert.Equal(new[] { InfractionId.Collision }, fired);
            Assert.True(detector.IsInfringing());

            fsm.FsmVariables.GetFsmBool("Infringing").Value = false;
            UnityPlayer.Run(30);
            fsm.FsmVariables.GetFsmBool("Infringing").Value = true;
            UnityPlayer.Run(30);

            Assert.Equal(2, detector.EventCount);
        }

        [Fact]
        public void AContinuousInfractionIgnoresAConditionShorterThanItsFilter()
        {
            var (detector, fsm, fired) = Detector("ContinuousInfractionDetector");
            UnityPlayer.Run(5);

            fsm.FsmVariables.GetFsmBool("Infringing").Value = true;
            UnityPlayer.Run(2);
            fsm.FsmVariables.GetFsmBool("Infringing").Value = false;
            UnityPlayer.Run(30);

            Assert.Empty(fired);
        }

        [Fact]
        public void ADiscreteInfractionFiresEveryFrameItIsToldAndThenStopsInfringing()
        {
            var (detector, fsm, fired) = Detector("DiscreteInfractionDetector");
            UnityPlayer.Run(5);

            fsm.FsmVariables.GetFsmBool("Infringing").Value = true;
            UnityPlayer.Run(3);
            fsm.FsmVariables.GetFsmBool("Infringing").Value = false;
            UnityPlayer.Run(2);

            Assert.Equal(3, fired.Count);
            Assert.False(detector.IsInfringing());
        }

        [Fact]
        public void TheSessionEndCarriesTheLoggedInfractionsAndEventsUnderTheirOwnElements()
        {
            SessionEndRequestMessage message = new SessionEndRequestMessage();
            message.FreeExerciseResults = new TellaDor.FreeExerciseResults();
            message.FreeExerciseResults.infractions = new List<InfractionHistoryLog>
            {
                new DrivingErrorHistoryLog(new InfractionEventData(InfractionId.Collision, Category.Infraction, 2, "collision"),
                    GuiServiceTests.Fake<ILocalizationService>.With(("Get", a => "<" + a[0] + ">")))
            };
            message.FreeExerciseResults.events = new List<EventHistory> { new EventHistoryLog(107) { Body = "bus stop" } };
            Type[] customTypes = { typeof(DrivingErrorHistoryLog), typeof(EventHistoryLog), typeof(BreakdownHistoryLog), typeof(EnvironmentHistoryLog) };

            string xml = XMLUtils.ConvertToString(message, customTypes);

            Assert.Contains("<DRIVING_ERROR_ID>032</DRIVING_ERROR_ID>", xml);
            Assert.Contains("<DRIVING_ERROR_BODY>&lt;collision&gt;</DRIVING_ERROR_BODY>", xml);
            Assert.Contains("<EVENT_ID>107</EVENT_ID>", xml);
            Assert.Contains("<EVENT_BODY>bus stop</EVENT_BODY>", xml);
        }

        #endregion
    }
}
