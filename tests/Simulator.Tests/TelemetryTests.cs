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

        #region Data bus and telemetry

        /// <summary>
        /// The live data bus of the trainee's simulation after the boot.
        /// </summary>
        private static IDataBusService LiveBus()
        {
            return BootedSimulation.Start().Resolve<IDataBusService>();
        }

        /// <summary>
        /// The product's simulation scene after its boot in the given simulator mode (set as the
        /// login FSM's action sets it); in replay mode, with no replay file, its load stops at the
        /// replay plugin after its context is installed.
        /// </summary>
        private static DiContainer SceneInMode(string product, Mode mode)
        {
            DiContainer boot = BootedSimulation.Boot(product);
            BootedSimulation.Login(boot);
            boot.Resolve<ISimulatorModes>().Mode = mode;
            return BootedSimulation.Load(boot);
        }

        [Fact]
        public void TheLiveBusFromItsPrefabCarriesAWrittenValueToItsTelemetryColumns()
        {
            DiContainer container = BootedSimulation.Start();

            IDataBusService bus = container.Resolve<IDataBusService>();
            Assert.IsType<LiveDataBusService>(bus);
            Assert.Same(bus, container.ResolveAll<ISceneService>().OfType<IDataBusService>().Single());
            Assert.Single(UnityEngine.Object.FindObjectsOfType<LiveDataBusService>());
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
        /// The trace file of the scene's persistent service, closed with the scene, read and
        /// removed.
        /// </summary>
        private static string[][] TelemetryFile(DiContainer container)
        {
            string folder = container.Resolve<IConfiguration>().GetStrValue("Configuration_TelemetryPath");
            UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectsOfType<SceneContext>().Single(context => context.Container == container).gameObject);
            UnityPlayer.Frame();
            string file = Directory.GetFiles(folder, "Telemetry_*.txt").Max();
            string[][] lines = File.ReadAllLines(file).Select(line => line.Split(';')).ToArray();
            File.Delete(file);
            return lines;
        }

        /// <summary>
        /// The trainee's simulation after the boot: its telemetry, started in the product's order
        /// after the data bus and the user vehicle, reads what the data bus writer publishes (the
        /// driver's controls as the cabin puts them), writes the trace file's header and then a line
        /// each frame, and is the global telemetry's scene service until the exercise ends.
        /// </summary>
        [Fact]
        public void TheCabinsControlsReachTheTelemetryFileAndTheGlobalTelemetry()
        {
            DiContainer scene = BootedSimulation.Start();
            var global = (GlobalTelemetryService)scene.Resolve<IGlobalTelemetryService>();
            Assert.True(global.AmSubscribedToService());

            IDataBusService bus = scene.Resolve<IDataBusService>();
            var cabin = new (BabelSignal signal, float value)[]
            {
                (BabelSignal.Wheel, 0.65f), (BabelSignal.Throttle, 0.5f), (BabelSignal.Brake, 0.4f), (BabelSignal.Clutch, 0.75f),
                (BabelSignal.Belt, 1f), (BabelSignal.HandBrake, 1f), (BabelSignal.TrailerBrake, 0.6f)
            };
            try
            {
                foreach (var control in cabin)
                {
                    BabelInput.SetButtonValue(control.signal, control.value);
                }
                UnityPlayer.Run(3);

                Assert.Equal(1f, global.GetValue(TelemetryId.HandBrake));
                Assert.Equal((float)bus.Read(DataBusKey.Velocity).Value, global.GetValue(TelemetryId.Velocity));
                string speed = TelemetryConfig.GetDataForId(TelemetryId.Velocity).ToValueString();
                scene.Resolve<IOrchestrator>().InvokeEndExercise();
                Assert.False(global.AmSubscribedToService());
                string[][] lines = TelemetryFile(scene);
                string[] header = lines[0];
                string[] last = lines[lines.Length - 1];
                Assert.Equal(header.Length, last.Length);
                Assert.Equal(speed, last[Array.IndexOf(header, "Speed")]);
                Assert.Equal(new[] { "0,3", "0,5", "0,4", "0,75", "1", "1", "1" },
                    new[] { "SteerPos", "Pedal1Pos", "Pedal2Pos", "Pedal3Pos", "Belt_T", "HandBrake", "BrakeTrailer" }.Select(column => last[Array.IndexOf(header, column)]));
            }
            finally
            {
                VehicleSystemsTests.ReleaseCabin();
            }
        }

        /// <summary>
        /// The trace file's last line, by column, of the vehicle's exercise in the trainee's
        /// simulation after the boot, set going by drive (the physics' part, the cabin) for frames.
        /// </summary>
        private static Dictionary<string, string> LastTraceLine(string vehicleType, Action<TellaDor.Vehicles.BaseUserVehicle> drive, int frames)
        {
            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.Login(boot, vehicleType);
            DiContainer scene = BootedSimulation.Load(boot);
            try
            {
                drive((TellaDor.Vehicles.BaseUserVehicle)scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle);
                UnityPlayer.Run(frames);
                scene.Resolve<IOrchestrator>().InvokeEndExercise();
            }
            finally
            {
                VehicleSystemsTests.ReleaseCabin();
            }
            string[][] lines = TelemetryFile(scene);
            var columns = new Dictionary<string, string>();
            for (int i = 0; i < lines[0].Length; i++)
            {
                columns[lines[0][i]] = lines[lines.Length - 1][i];
            }
            return columns;
        }

        /// <summary>
        /// Each vehicle's own values in its trace: the truck's speed (12.5 m/s of its 90 km/h) and
        /// rpm (1250 of its 2500) normalised; the snow plough's blade raised to its top (0.5 m) and
        /// its left wing turned to its end (35 degrees) by their levers, its salt spreader switched on
        /// at its full level and the salt it has thrown (2 kg/s), its rotating light and floating mode
        /// switched on; the motorbike's front brake.
        /// </summary>
        [Fact]
        public void EachVehiclesOwnValuesReachTheirTraceColumns()
        {
            Dictionary<string, string> truck = LastTraceLine(VehicleDatabase.MenuKey.Rigid_Truck, vehicle =>
            {
                VehiclePhysics.VehicleBase physics = vehicle.Dynamics.VehicleBase;
                physics.data.Set(VehiclePhysics.Channel.Vehicle, 3, 1);
                physics.data.Set(VehiclePhysics.Channel.Vehicle, 1, 1250000);
                physics.data.Set(VehiclePhysics.Channel.Vehicle, 0, 12500);
            }, 3);
            Assert.Equal(new[] { "0,5", "0,5" }, new[] { truck["SpeedNormalized"], truck["RPM_NORM"] });

            VehicleDynamics.ISaltSpreader spreader = null;
            Dictionary<string, string> plough = LastTraceLine(VehicleDatabase.MenuKey.Snow_Plough, vehicle =>
            {
                spreader = vehicle.Dynamics.GetInteriorComponent<VehicleDynamics.ISnowPlow>().SaltSpreader;
                var onScreen = Rewired.ReInput.players.GetPlayer("Default").controllers.GetControllerWithTag<Rewired.CustomController>("OnGUI");
                onScreen.SetButtonValue(VehicleSystemsTests.ActionName(RewiredActions.SnowPlow_Blade_Control), true);
                onScreen.SetButtonValue(VehicleSystemsTests.ActionName(RewiredActions.SnowPlow_Salt_Control), true);
                onScreen.SetButtonValue(VehicleSystemsTests.ActionName(RewiredActions.SnowPlow_Snowplow_Rotary_Lights), true);
                onScreen.SetButtonValue(VehicleSystemsTests.ActionName(RewiredActions.SnowPlow_Floating_Mode), true);
                foreach (int lever in new[] { RewiredActions.SnowPlow_Lift, RewiredActions.SnowPlow_Turn_Left, RewiredActions.SnowPlow_Salt_Spreader_Level })
                {
                    OnGUIControllerForRewired.Instance.SetAction(VehicleSystemsTests.Action(lever), 1f);
                }
            }, 180);
            Assert.Equal(new[] { "0,5", "35", "1", "1", "1" }, new[] { plough["ShovelHeight"], plough["LeftShovelAngle"], plough["SaltSpread"], plough["RotaryLight"], plough["FloatingMode"] });
            Assert.InRange(float.Parse(plough["AmountOfSalt"], new System.Globalization.CultureInfo("es-ES")), spreader.SpreadAccumulated - 0.1f, spreader.SpreadAccumulated);
            Assert.InRange(spreader.SpreadAccumulated, 5f, 6f);

            Dictionary<string, string> motorbike = LastTraceLine(VehicleDatabase.MenuKey.Yamaha_YBR_125, vehicle => BabelInput.SetButtonValue(BabelSignal.Brake, 0.4f), 3);
            Assert.Equal("0,4", motorbike["FrontBrake"]);
        }

        /// <summary>
        /// The catalogue's truck with a telemetry filter (its variable written as the catalogue's
        /// data holds it) is the simulation's vehicle: its filtered column is left out.
        /// </summary>
        [Fact]
        public void TheVehiclesTelemetryFilterLeavesItsColumnsOutOfTheFileAndTheReads()
        {
            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.Login(boot);
            TelemetryFilter filter = ScriptableObject.CreateInstance<TelemetryFilter>();
            filter.idsToAvoid = new List<int> { TelemetryId.Velocity.Id };
            VehicleDatabase.DataModel.VariableDefinition telemetryFilter = new VehicleDatabase.DataModel.VariableDefinition
            {
                id = VehicleDatabase.VariableId.Telemetry,
                VarType = VehicleDatabase.DataModel.VariableDefinition.VariableType.Object
            };
            boot.Resolve<IVehicleDatabaseService>().GetByMenuKey(VehicleDatabase.MenuKey.Truck_with_Trailer).UserVehicle.values.Write(telemetryFilter, filter);
            DiContainer container = BootedSimulation.Load(boot);
            IDataBusService bus = container.Resolve<IDataBusService>();
            IGlobalTelemetryService global = container.Resolve<IGlobalTelemetryService>();

            bus.Write(DataBusKey.Velocity, 42.5f);
            UnityPlayer.Frame();

            float value;
            Assert.False(global.TryGetValue(TelemetryId.Velocity, out value));
            Assert.True(global.TryGetValue(TelemetryId.HandBrake, out value));
            Assert.DoesNotContain("Speed", TelemetryFile(container)[0]);
        }

        [Fact]
        public void TheInstructorReplayingBindsTheReplayBusAndNoSceneService()
        {
            DiContainer container = SceneInMode("STPI", Mode.Replay);

            Assert.IsType<ReplayDataBusService>(container.Resolve<IDataBusService>());
            Assert.Empty(container.ResolveAll<ISceneService>().OfType<IDataBusService>());
            Assert.Empty(container.ResolveAll<ISceneService>().OfType<ITelemetryService>());
        }

        [Fact]
        public void TheTraineeReplayingKeepsTheLiveBus()
        {
            DiContainer container = SceneInMode("ST", Mode.Replay);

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
            DiContainer scene = BootedSimulation.Start();
            ServiceHelper helper = scene.Resolve<ServiceHelper>();
            LiveDataBusService second = scene.InstantiatePrefab(Resources.Load<GameObject>("DataBusService")).GetComponent<LiveDataBusService>();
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

        /// <summary>
        /// The cabin's wheel turned from 0.2 to 0.5 of its travel within a quarter of a second, then
        /// held there.
        /// </summary>
        [Fact]
        public void TheSteerSpeedColumnIsTheSteerPositionsChangePerSecond()
        {
            IDataBusService bus = LiveBus();
            TelemetryConfig.GetConfig(bus, null).ToList();
            try
            {
                BabelInput.SetButtonValue(BabelSignal.Wheel, 0.6f);
                UnityPlayer.Frame();
                UnityPlayer.FrameDeltaTime = 0.25f;
                BabelInput.SetButtonValue(BabelSignal.Wheel, 0.75f);
                UnityPlayer.Run(2);

                Assert.Equal(0.5f, bus.Read<float>(DataBusKey.SteerPosition), 4);
                Assert.Equal(1.2f, TelemetryConfig.GetDataForId(TelemetryId.SteerSpeed).ToValueFloat(), 4);
                UnityPlayer.Frame();
                Assert.Equal(0f, TelemetryConfig.GetDataForId(TelemetryId.SteerSpeed).ToValueFloat());
            }
            finally
            {
                VehicleSystemsTests.ReleaseCabin();
            }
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

        #region Perception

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

        #region Infractions

        /// <summary>
        /// The vehicle event log of the simulation scene, asked for once the scene has its vehicles,
        /// logs the user vehicle's spawn at the exercise's point with its position, and a new load
        /// with its weight, level and place.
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

            for (int frame = 0; frame < 10 && vehicleService.IsSpawning; frame++)
            {
                UnityPlayer.Frame();
            }

            EventHistoryLog spawn = Assert.Single(logged);
            Assert.Equal("100", spawn.Id);
            Assert.EndsWith(vehicleService.MainVehicle.Dynamics.VehicleTransform.Position.ToString(), spawn.Body);

            // The half load button: once loaded, the log tells the load and where it lies.
            OnGUIControllerForRewired.Instance.SetAction(VehicleSystemsTests.Action(RewiredActions.Cargo_Weight50), true);
            UnityPlayer.Run(2);
            OnGUIControllerForRewired.Instance.SetAction(VehicleSystemsTests.Action(RewiredActions.Cargo_Weight50), false);
            UnityPlayer.Run(120);
            var cargo = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.ICargo>();
            Assert.Equal($"Carga de {cargo.LoadWeight} kg, nivel {cargo.FillLevel()}: centro, centro, centro", logged.Last(entry => entry.Id == "7").Body);
        }

        /// <summary>
        /// A scenery's lane network (50 km/h lanes along x, the way its spawn point faces, 5 m between
        /// points): lane 0 from x 0, its light closing the connector to lane 1 (the light in front at
        /// x 100); lane 1 from x 115, a stop before the connector to lane 2 (at x 215); lane 2 from
        /// x 230; lane 3 from x 0 beside lane 0 on its left (4 m), its connector to lane 1 starting
        /// next to the second point of lane 0's, which has the right of way over it. Each point lists
        /// the points before and after it and those beside it, the lane's last and first points those
        /// of the connectors.
        /// </summary>
        private static TSMainManager LightAndStopRoad(SceneryData scenery, TSTrafficLight light)
        {
            BootedSimulation.Objects(scenery);
            TSMainManager road = scenery.trafficSpawner.manager;
            TSPoints[] Points(int lane, int connector, float x, int count) => Enumerable.Range(0, count).Select(i => new TSPoints
            {
                point = new Vector3(x + 5f * i, 0f, lane == 3 ? 4f : 0f), distanceToNextPoint = 5f, otherConnectorsPoints = new TSPoints.PointReference[0],
                nearbyPoints = new[] { i - 1, i + 1 }.Where(n => n >= 0 && n < count).Select(n => new TSPoints.PointReference { lane = lane, connector = connector, pointIndex = n }).ToArray()
            }).ToArray();
            void Join(TSPoints from, int lane, int connector, int point) =>
                from.nearbyPoints = from.nearbyPoints.Append(new TSPoints.PointReference { lane = lane, connector = connector, pointIndex = point }).ToArray();
            road.lanes = Enumerable.Range(0, 4).Select(lane => new TSLaneInfo
            {
                points = Points(lane, -1, 115f * (lane % 3), 20), conectorA = new Vector3(115f * (lane % 3) - 5f, 0f, lane == 3 ? 4f : 0f), maxSpeed = 50f,
                vehicleType = (TSLaneInfo.VehicleType)(1 << (int)TSLaneInfo.VehicleType.Car), totalDistance = 95f, trafficDensity = 1f,
                connectors = lane == 2 ? new TSLaneConnector[0] : new[] { new TSLaneConnector
                {
                    points = Points(lane, 0, 115f * (lane % 3) + 100f, 3), nextLane = lane % 3 + 1, connectorReservedByTrafficLight = lane == 0, userForcedStop = lane == 1,
                    priority = lane == 0 ? 1 : 0
                } }
            }).ToArray();
            road.lanes[0].trafficLight = light;
            for (int lane = 0; lane < 2; lane++)
            {
                TSPoints[] connector = road.lanes[lane].connectors[0].points;
                Join(road.lanes[lane].points[19], lane, 0, 0);
                Join(connector[0], lane, -1, 19);
                Join(connector[2], lane + 1, -1, 0);
                Join(road.lanes[lane + 1].points[0], lane, 0, 2);
            }
            for (int point = 0; point < 20; point++)
            {
                Join(road.lanes[0].points[point], 3, -1, point);
                Join(road.lanes[3].points[point], 0, -1, point);
            }
            Join(road.lanes[3].points[19], 3, 0, 0);
            Join(road.lanes[3].connectors[0].points[0], 3, -1, 19);
            Join(road.lanes[3].connectors[0].points[0], 0, 0, 1);
            Join(road.lanes[0].connectors[0].points[1], 3, 0, 0);
            return road;
        }

        /// <summary>
        /// Drives the truck along x to the given x at the given speed, a point (5 m) at a time, each
        /// in the frames it takes at that speed.
        /// </summary>
        private static void Drive(Transform truck, VehiclePhysics.VehicleBase physics, float kmh, float x)
        {
            physics.speed = kmh / 3.6f;
            while (truck.position.x < x)
            {
                truck.position += new Vector3(5f, 0f, 0f);
                UnityPlayer.Run((int)Math.Ceiling(5f / physics.speed / UnityPlayer.FrameDeltaTime));
            }
        }

        /// <summary>
        /// The simulation after the boot with the catalogue's truck on a scenery's 50 km/h lanes, a
        /// red light and a stop, its infraction detectors from the data's infractions prefab. Driven
        /// within the limit, stopping at the light until it turns green and at the stop, it counts
        /// nothing; driven at 80 km/h, through the red light, past the stop without stopping and into
        /// two obstacles, each is counted once, logged with its description from the results data
        /// base and written on the data bus. A collision while the instructor respawns the truck
        /// (the detectors off) is not counted. Back at the start: an ambulance coming up behind it in
        /// its lane, a move to the lane on its left without the blinker, and a step from that lane's
        /// connector onto the point of the crossing connector that a car, and later a pedestrian,
        /// holds are each counted once. The truck's filter leaves out the snow plough's detectors.
        /// </summary>
        [Fact]
        public void TheTruckOverTheLimitThroughARedLightPastAStopAndIntoTwoObstaclesCountsEachOnce()
        {
            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.Login(boot);
            TSTrafficLight light = new GameObject("TrafficLight").AddComponent<TSTrafficLight>();
            light.lights = new[] { new TSTrafficLight.TSLight { lightType = TSTrafficLight.LightType.Red }, new TSTrafficLight.TSLight { lightType = TSTrafficLight.LightType.Green } };
            TSMainManager road = null;
            DiContainer scene = BootedSimulation.Load(boot, scenery => road = LightAndStopRoad(scenery, light));
            Assert.True(BootedSimulation.Loaded);
            ResultDB results = scene.Resolve<IConfiguration>().ResultsParametersDB;
            IInfractionService service = scene.Resolve<IInfractionService>();
            var collisions = new StatistInfractionCounter("Collisions", InfractionId.Collision, service);
            collisions.SubscribeBus(null);
            var log = new List<InfractionHistoryLog>();
            service.SubscribeAnyInfraction(infraction => log.Add(new DrivingErrorHistoryLog(infraction)));
            var onBus = new List<InfractionEventData>();
            scene.Resolve<IDataBusService>().SubscribeOnWriteValue(DataBusKey.Infraction, written => onBus.Add((InfractionEventData)written.Value));
            var vehicles = scene.Resolve<VehicleDynamics.IVehicleService>();
            Transform truck = ((Component)vehicles.MainVehicle).transform;
            VehiclePhysics.VehicleBase physics = vehicles.MainVehicle.Dynamics.VehicleBase;
            truck.position = Vector3.zero;
            UnityPlayer.Run(5);

            Drive(truck, physics, 40f, 95f);
            physics.speed = 0f;
            UnityPlayer.Run(30);
            light.lightToPlay = 1;
            Drive(truck, physics, 30f, 210f);
            physics.speed = 0f;
            UnityPlayer.Run(90);
            Drive(truck, physics, 30f, 250f);
            Assert.Empty(log);

            truck.position = Vector3.zero;
            light.lightToPlay = 0;
            UnityPlayer.Run(5);
            Drive(truck, physics, 80f, 250f);
            physics.speed = 0f;
            Collider Obstacle(string name) => new GameObject(name).AddComponent<BoxCollider>();
            physics.SendMessage("OnCollisionEnter", new Collision { collider = Obstacle("Wall") });
            UnityPlayer.Run(90);
            physics.SendMessage("OnCollisionEnter", new Collision { collider = Obstacle("Bollard") });
            UnityPlayer.Run(90);
            // The instructor's spawn at 1, relayed by the trainee's host as it comes off the wire.
            scene.Resolve<INetworkMessageService>().ServerSendMessageToAll(NetMessageType.PI_EVENT, new TellaDor.Services.Network.Messages.PIEventNetMessage(RewiredActions.Debug_SpawnStudentOn1));
            for (int frame = 0; frame < 10 && !vehicles.IsSpawning; frame++)
            {
                UnityPlayer.Frame();
            }
            Assert.True(vehicles.IsSpawning);
            physics.SendMessage("OnCollisionEnter", new Collision { collider = Obstacle("Kerb") });
            UnityPlayer.Run(90);

            // What the traffic's cars and pedestrians do as they go: hold the point they are on.
            TSTrafficAI Holding(TSPoints point, TSLaneInfo.VehicleType type)
            {
                TSTrafficAI holder = new GameObject(type.ToString()).AddComponent<TSTrafficAI>();
                holder.myVehicleType = type;
                point.reservationID = holder.GetInstanceID();
                point.carwhoReserved = holder;
                return holder;
            }
            // Back at the start, the light green: an ambulance comes up behind the truck in its lane;
            // the truck moves to the lane on its left without the blinker and drives on to its
            // connector, from where it steps onto the crossing's point that a car holds and, back
            // once that is forgotten, onto the same point that a pedestrian holds.
            truck.position = Vector3.zero;
            light.lightToPlay = 1;
            Drive(truck, physics, 40f, 40f);
            Holding(road.lanes[0].points[7], TSLaneInfo.VehicleType.Car).gameObject.AddComponent<MultiTag>().Tags.Add(Tags.Emergency);
            UnityPlayer.Run(90);
            truck.position += new Vector3(0f, 0f, 4f);
            Drive(truck, physics, 40f, 100f);
            TSPoints crossing = road.lanes[0].connectors[0].points[1];
            Holding(crossing, TSLaneInfo.VehicleType.Car);
            truck.position = crossing.point + Vector3.forward;
            UnityPlayer.Run(200);
            truck.position = road.lanes[3].connectors[0].points[0].point;
            Holding(crossing, TSLaneInfo.VehicleType.Pedestrians);
            UnityPlayer.Run(2);
            truck.position = crossing.point + Vector3.forward;
            UnityPlayer.Run(90);

            var counted = new[] { InfractionId.SpeedLimit, InfractionId.ToRunARedLight, InfractionId.ToRunAStop, InfractionId.Collision, InfractionId.Collision,
                InfractionId.ObstructionToEmergencyVehicles, InfractionId.LaneChange, InfractionId.PriorityNoRespected, InfractionId.PriorityNoRespectedInPedestrianCrossing };
            Assert.Equal(counted.Select(id => ((int)id).ToString("000")), log.Select(entry => entry.InfractionErrorId));
            Assert.Equal(counted.Select(id => results.Parameters.Find(x => x.key.Equals("RESULTS_INFRACTIONS")).GetDescriptionById(((int)id).ToString("000"))), log.Select(entry => entry.InfractionBody));
            Assert.DoesNotContain(null, log.Select(entry => entry.InfractionBody));
            Assert.Equal(counted, onBus.Select(infraction => infraction.Id));
            Assert.Equal(9, service.Count(Category.Infraction));
            Assert.Equal(2, collisions.GetResponse());
            Assert.DoesNotContain(InfractionId.SpreadSaltWithoutEmergencyLights, UnityEngine.Object.FindObjectOfType<Infractions>().InfractionsEnabled);
        }

        /// <summary>
        /// The snow plough's exercise after the boot, on a snowy scenery whose infraction filter
        /// leaves out removing snow without the emergency lights: the service runs the plough's
        /// detectors but those its filter and the scenery's leave out; moving with the shovel down on
        /// no snow, and spreading salt (the on-screen salt switch held, its level up) without the
        /// emergency lights, are counted once each, and so is, by its perception, passing a stop
        /// trigger in its way without stopping. Salt spread with the plough's emergency and rotating
        /// light buttons held lights its rotating light and counts nothing.
        /// </summary>
        [Fact]
        public void TheSnowPloughsDetectorsRunWhereItsAndTheSceneryFiltersLetThem()
        {
            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.Login(boot, VehicleDatabase.MenuKey.Snow_Plough);
            var installer = Resources.Load<GameObject>("EnvironmentInstaller").GetComponent<TellaDor.Services.EnvironmentService.EnvironmentInstaller>();
            installer.settings.hasDeformableSurface = true;
            installer.settings._deformableSurface = Resources.Load<GameObject>("Environment/DeformableSurface");
            DiContainer scene = BootedSimulation.Load(boot, scenery =>
            {
                BootedSimulation.Objects(scenery);
                // The spawn point faces the way its lanes run.
                UnityEngine.Object.FindObjectOfType<SpawnPointDescriptor>().transform.rotation = Quaternion.identity;
                scenery.InfractionFilter = ScriptableObject.CreateInstance<InfractionFilter>();
                scenery.InfractionFilter.notApplicableInfractions = new List<InfractionId> { InfractionId.RemoveSnowWithoutEmergencyLights };
            });
            Assert.True(BootedSimulation.Loaded);
            IInfractionService service = scene.Resolve<IInfractionService>();
            var counted = new List<InfractionId>();
            service.SubscribeAnyInfraction(infraction => counted.Add(infraction.Id));
            InfractionId[] enabled = UnityEngine.Object.FindObjectOfType<Infractions>().InfractionsEnabled;
            Assert.Contains(InfractionId.SpreadSaltWithoutEmergencyLights, enabled);
            Assert.DoesNotContain(InfractionId.RemoveSnowWithoutEmergencyLights, enabled);
            Assert.DoesNotContain(InfractionId.DrivingWithForkRaised, enabled);

            TellaDor.Vehicles.IUserVehicle plough = scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle;
            plough.Dynamics.VehicleBase.speed = 5f;
            OnGUIControllerForRewired.Instance.SetAction(VehicleSystemsTests.Action(RewiredActions.SnowPlow_Salt_Spreader_Level), 1f);
            // Salt spread first with the cabin's emergency and rotating light buttons held, then without.
            foreach (bool lit in new[] { true, false })
            {
                for (int frame = 0; frame < 30; frame++)
                {
                    OnGUIControllerForRewired.Instance.SetAction(VehicleSystemsTests.Action(RewiredActions.SnowPlow_Salt_Control), true);
                    foreach (int light in lit ? new[] { RewiredActions.SnowPlow_Snowplow_Emergency_Lights, RewiredActions.SnowPlow_Snowplow_Rotary_Lights } : new int[0])
                        OnGUIControllerForRewired.Instance.SetAction(VehicleSystemsTests.Action(light), true);
                    UnityPlayer.Frame();
                }
                if (lit)
                {
                    Assert.True(scene.Resolve<IVehicleLightsController>().GetLightStatus(VehicleLightsController.LightID.Rotary));
                    Assert.DoesNotContain(InfractionId.SpreadSaltWithoutEmergencyLights, counted);
                }
            }
            // A stop trigger ahead, faced as the plough goes, enters its sight; its body goes through.
            Transform sight = ((Component)plough.PerceptionController).transform;
            GameObject stop = StopTriggerInSight(sight, sight.position + 5f * sight.forward, sight.rotation);
            Collider body = sight.GetComponentsInChildren<Collider>().Single(collider => collider.CompareTag("Player"));
            stop.SendMessage("OnTriggerEnter", body);
            UnityPlayer.Run(2);
            stop.SendMessage("OnTriggerExit", body);

            Assert.Equal(new[] { InfractionId.SpreadSaltWithoutEmergencyLights, InfractionId.DrivingWithoutSnowWithShovel, InfractionId.ToRunAStopWithTrigger }, counted.OrderBy(id => id));
        }

        /// <summary>
        /// A stop trigger at the pose given that enters the vehicle's sight.
        /// </summary>
        private static GameObject StopTriggerInSight(Transform sight, Vector3 position, Quaternion rotation)
        {
            GameObject trigger = new GameObject("StopTrigger");
            trigger.transform.position = position;
            trigger.transform.rotation = rotation;
            trigger.AddComponent<BoxCollider>().isTrigger = true;
            trigger.AddComponent<MultiTag>().Tags.Add(Tags.StopTrigger);
            trigger.AddComponent<RigidBodyObservable>();
            sight.GetComponentInChildren<ColliderAwareness>().OnTriggerEnter(trigger.GetComponent<Collider>());
            UnityPlayer.Run(2);
            return trigger;
        }

        /// <summary>
        /// The trainee's practice chosen on its screens (behind the licence): the main menu's
        /// Login, the vehicle's and the spawn point's buttons clicked the times given, accepted, the
        /// student's number typed on the ID form;
        /// the scenery's objects made by sceneryObjects. Returns the simulation scene's container,
        /// once loaded, and the exceptions logged from the start.
        /// </summary>
        private static (DiContainer scene, List<string> exceptions) ChosenPractice(int vehicleClicks, int spawnPointClicks, Action<SceneryData> sceneryObjects)
        {
            DiContainer boot = BootedSimulation.Boot();
            var exceptions = new List<string>();
            Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Exception) exceptions.Add(message); };
            BootedSimulation.BehindTheLicence(boot);
            BootedSimulation.RegisterScenes(boot, sceneryObjects);
            HDES_FreePracticeMenu practice = TraineeFlowTests.Practice(boot.Resolve<IGUIService>());
            for (int click = 0; click < vehicleClicks; click++)
                TraineeFlowTests.Click(practice.GridGameObject.transform.GetChild(1).gameObject);
            for (int click = 0; click < spawnPointClicks; click++)
                TraineeFlowTests.Click(practice.GridGameObject.transform.GetChild(2).gameObject);
            TraineeFlowTests.Click(practice.AcceptButton.gameObject);
            TraineeFlowTests.TypeOnTheIdForm("52998224725");
            DiContainer scene = BootedSimulation.AwaitLoad();
            Assert.True(BootedSimulation.Loaded);
            return (scene, exceptions);
        }

        /// <summary>An instructor's PI button, relayed by the trainee's host as it comes off the wire.</summary>
        internal static void PIButton(DiContainer scene, int action)
        {
            scene.Resolve<INetworkMessageService>().ServerSendMessageToAll(NetMessageType.PI_EVENT, new TellaDor.Services.Network.Messages.PIEventNetMessage(action));
            UnityPlayer.Run(3);
        }

        /// <summary>
        /// The rigid truck chosen on the practice screen at spawn point 2, on the lane left of spawn
        /// point 1's, drives on along it; the instructor station, booted behind the checks, joins
        /// its session by its clicks. The emergency vehicle button, clicked on the instructor's PI
        /// screen, spawns an ambulance behind it (the Emergency tag, its lights on), which, coming
        /// up behind the truck, is counted once (354); the PI's pedestrian, dog, horse, cow, pig and
        /// bicycle buttons (relayed by the trainee's host) spawn their kinds. The truck hitting a
        /// traffic car of the scenery's traffic, the pedestrian, the dog and a wall counts 33, 37, 36
        /// and 32, each once with its description; the PI's respawn at spawn point 1, on the lane
        /// beside, within the second the wall is held, counts no lane change, and the wall hit again
        /// after it counts again. Nothing throws at either station.
        /// </summary>
        [Fact]
        public void ThePIsAmbulanceComingUpBehindTheTruckCountsOnceItsObstaclesSpawnAndCountEachHitByWhatItIs()
        {
            NetworkSyncTests.OtherMachine instructor = NetworkSyncTests.OtherMachine.Get();
            instructor.Run(nameof(NetworkSyncTests.NetStation.Shutdown));
            TSMainManager road = null;
            var (scene, exceptions) = ChosenPractice(0, 1, scenery =>
            {
                road = LightAndStopRoad(scenery, new GameObject("TrafficLight").AddComponent<TSTrafficLight>());
                VehicleTests.AddSpawnZone(2, new Vector3(40f, 0f, 4f));
                scenery.allowedGrounds = new[] { new PhysicMaterial { name = "Asphalt" } };
            });
            var counted = new List<InfractionId>();
            var described = new List<string>();
            scene.Resolve<IInfractionService>().SubscribeAnyInfraction(infraction => { counted.Add(infraction.Id); described.Add(infraction.LocutionKey); });
            var crossing = new List<TCrossingEntityType>();
            scene.Resolve<ITrafficService>().OnCrossingEntitySpawned += crossing.Add;
            var vehicles = scene.Resolve<VehicleDynamics.IVehicleService>();
            Assert.Equal(VehicleDatabase.MenuKey.Rigid_Truck, vehicles.StaticInfo.MenuKey);
            Transform truck = ((Component)vehicles.MainVehicle).transform;
            Assert.Equal(new Vector2(40f, 4f), new Vector2(truck.position.x, truck.position.z));
            instructor.Run(nameof(NetworkSyncTests.NetStation.BootInstructorBehindTheChecks));
            NetworkSyncTests.JoinTheSession(instructor);
            Drive(truck, vehicles.MainVehicle.Dynamics.VehicleBase, 40f, 95f);
            vehicles.MainVehicle.Dynamics.VehicleBase.speed = 0f;

            instructor.Run(nameof(NetworkSyncTests.NetStation.ClickOnPIScreen), "Traffic/EmergencyVehicle");
            NetworkSyncTests.RunUntil(instructor, () => UnityEngine.Object.FindObjectsOfType<EmergencyCarLightsController>().Any());
            EmergencyCarLightsController lights = Assert.Single(UnityEngine.Object.FindObjectsOfType<EmergencyCarLightsController>());
            Assert.True(lights.enabled);
            Assert.True(lights.gameObject.HasTag(Tags.Emergency));
            Assert.True(lights.transform.position.x < truck.position.x);
            // It stands, with its body, at the instructor where it is here.
            NetworkSyncTests.RunUntil(instructor, () => (string)instructor.Run(typeof(TrafficMiningTests.InstructorStation), nameof(TrafficMiningTests.InstructorStation.Traffic))
                == TrafficMiningTests.InstructorStation.Traffic());
            Assert.Contains("AmbulanceRoot", TrafficMiningTests.InstructorStation.Traffic());
            // The traffic's part: the ambulance drives up behind the truck, holding the point it is on.
            TSPoints behind = road.lanes[3].points[17];
            var ambulance = lights.GetComponent<SMKTrafficAI>();
            lights.transform.position = behind.point;
            behind.reservationID = ambulance.GetInstanceID();
            behind.carwhoReserved = ambulance;
            UnityPlayer.Run(90);
            Assert.Equal(new[] { InfractionId.ObstructionToEmergencyVehicles }, counted);
            // It drives past: the point is free again.
            behind.carwhoReserved = null;
            UnityPlayer.Run(300);
            Assert.Single(counted);

            foreach (int obstacle in new[] { RewiredActions.Traffic_Pedestrian0, RewiredActions.Traffic_Dog, RewiredActions.Traffic_Horse, RewiredActions.Traffic_Cow, RewiredActions.Traffic_Pig, RewiredActions.Traffic_Bicycle })
                PIButton(scene, obstacle);
            Assert.Equal(new[] { TCrossingEntityType.pedestrian, TCrossingEntityType.dog, TCrossingEntityType.horse, TCrossingEntityType.cow, TCrossingEntityType.pig, TCrossingEntityType.bicycle }, crossing);
            Assert.Equal(crossing.OrderBy(type => type), UnityEngine.Object.FindObjectsOfType<CrossingEntityMovement>().Select(entity => entity.Type).OrderBy(type => type));

            void Hit(Component hit, int frames)
            {
                vehicles.MainVehicle.Dynamics.VehicleBase.SendMessage("OnCollisionEnter", new Collision { collider = hit.GetComponentInChildren<Collider>() });
                UnityPlayer.Run(frames);
            }
            Component Crossing(TCrossingEntityType type) => UnityEngine.Object.FindObjectsOfType<CrossingEntityMovement>().First(entity => entity.Type == type);
            Hit(UnityEngine.Object.FindObjectsOfType<SMKTrafficAI>().First(car => !car.gameObject.HasTag(Tags.Emergency)), 90);
            Hit(Crossing(TCrossingEntityType.pedestrian), 90);
            Hit(Crossing(TCrossingEntityType.dog), 90);
            Collider wall = new GameObject("Wall").AddComponent<BoxCollider>();
            Hit(wall, 20);
            PIButton(scene, RewiredActions.Debug_SpawnStudentOn1);
            for (int frame = 0; frame < 30 && vehicles.IsSpawning; frame++)
                UnityPlayer.Frame();
            Assert.Equal(Vector2.zero, new Vector2(truck.position.x, truck.position.z));
            UnityPlayer.Run(300);
            Hit(wall, 90);
            Assert.Equal(new[] { InfractionId.ObstructionToEmergencyVehicles, InfractionId.TrafficVehicleCollision, InfractionId.PedestrianCollision,
                InfractionId.AnimalCollision, InfractionId.Collision, InfractionId.Collision }, counted);
            Assert.Equal(counted.Select(id => "infraction_" + ((int)id).ToString("000") + "_description"), described);
            Assert.Empty(exceptions);
            Assert.Empty((List<string>)instructor.Field(nameof(NetworkSyncTests.NetStation.Exceptions)));
            instructor.Run(nameof(NetworkSyncTests.NetStation.Shutdown));
        }

        /// <summary>
        /// The urban bus chosen on the practice screen, on the scenery's lanes with the light green:
        /// its two bodies go through a stop trigger lying on a stop's line without stopping, which
        /// counts once, as a stop with a trigger (367), not as a stop (350); then through a stop
        /// trigger in which it stops for 1.5 s, which counts nothing. Back at the start, its bodies
        /// leaving a stop trigger on the stop's line while still crossing: after a stop there,
        /// nothing is counted; passed without a stop, 367 once (no 350). The instructor station,
        /// booted behind the checks, joins its session by its clicks: the PI's bus buttons fill the
        /// scenery's bus stop and make a stop request, which lights the bus's dashboard's lamp.
        /// </summary>
        [Fact]
        public void TheBusStoppingInAStopTriggerCountsNothingAndPassingAStopWithATriggerCounts367Once()
        {
            NetworkSyncTests.OtherMachine instructor = NetworkSyncTests.OtherMachine.Get();
            instructor.Run(nameof(NetworkSyncTests.NetStation.Shutdown));
            BusStop busStop = null;
            var (scene, exceptions) = ChosenPractice(2, 0, scenery =>
            {
                var light = new GameObject("TrafficLight").AddComponent<TSTrafficLight>();
                light.lights = new[] { new TSTrafficLight.TSLight { lightType = TSTrafficLight.LightType.Green, lightTime = 600f }, new TSTrafficLight.TSLight { lightType = TSTrafficLight.LightType.Red } };
                LightAndStopRoad(scenery, light);
                busStop = TrafficMiningTests.AddBusStop(3);
            });
            var vehicles = scene.Resolve<VehicleDynamics.IVehicleService>();
            Assert.Equal(VehicleDatabase.MenuKey.Urban_Bus, vehicles.StaticInfo.MenuKey);
            var counted = new List<InfractionId>();
            scene.Resolve<IInfractionService>().SubscribeAnyInfraction(infraction => counted.Add(infraction.Id));
            Transform bus = ((Component)vehicles.MainVehicle).transform;
            VehiclePhysics.VehicleBase physics = vehicles.MainVehicle.Dynamics.VehicleBase;
            Transform sight = ((Component)vehicles.MainVehicle.PerceptionController).transform;
            Collider[] bodies = sight.GetComponentsInChildren<Collider>().Where(collider => collider.CompareTag("Player")).ToArray();
            Assert.Equal(2, bodies.Length);
            void Bodies(GameObject trigger, string message)
            {
                foreach (Collider body in bodies)
                {
                    trigger.SendMessage(message, body);
                    UnityPlayer.Run(10);
                }
            }

            // The physics' part: the bus settles onto the road.
            bus.position = Vector3.zero;
            Drive(bus, physics, 30f, 210f);
            GameObject atTheStop = StopTriggerInSight(sight, new Vector3(215f, 0f, 0f), bus.rotation);
            Bodies(atTheStop, "OnTriggerEnter");
            Drive(bus, physics, 30f, 235f);
            Bodies(atTheStop, "OnTriggerExit");
            UnityPlayer.Run(60);
            Assert.Equal(new[] { InfractionId.ToRunAStopWithTrigger }, counted);

            Drive(bus, physics, 30f, 255f);
            GameObject stopping = StopTriggerInSight(sight, new Vector3(260f, 0f, 0f), bus.rotation);
            Bodies(stopping, "OnTriggerEnter");
            physics.speed = 0f;
            UnityPlayer.Run(90);
            Drive(bus, physics, 30f, 265f);
            Bodies(stopping, "OnTriggerExit");
            UnityPlayer.Run(60);
            Assert.Single(counted);

            // Back at the start twice, through a stop trigger on the stop's line that its bodies
            // leave while crossing: stopping in it for 1.5 s counts nothing, passing it 367 once.
            foreach (bool stops in new[] { true, false })
            {
                bus.position = Vector3.zero;
                Drive(bus, physics, 30f, 210f);
                GameObject onTheLine = StopTriggerInSight(sight, new Vector3(215f, 0f, 0f), bus.rotation);
                Bodies(onTheLine, "OnTriggerEnter");
                physics.speed = stops ? 0f : physics.speed;
                UnityPlayer.Run(90);
                Drive(bus, physics, 30f, 220f);
                Bodies(onTheLine, "OnTriggerExit");
                Drive(bus, physics, 30f, 235f);
                UnityPlayer.Run(60);
            }
            Assert.Equal(new[] { InfractionId.ToRunAStopWithTrigger, InfractionId.ToRunAStopWithTrigger }, counted);
            // Its engine running (the physics' part), the PI's stop request lights its dashboard's lamp.
            physics.data.Set(VehiclePhysics.Channel.Vehicle, 3, 1);
            instructor.Run(nameof(NetworkSyncTests.NetStation.BootInstructorBehindTheChecks));
            NetworkSyncTests.JoinTheSession(instructor);
            var passengers = scene.Resolve<IBusPassengersController>();
            Assert.Equal(0, busStop.PassengersCount);
            instructor.Run(nameof(NetworkSyncTests.NetStation.ClickOnPIScreen), "Bus/TravelersWaiting");
            instructor.Run(nameof(NetworkSyncTests.NetStation.ClickOnPIScreen), "Bus/StopRequest");
            NetworkSyncTests.RunUntil(instructor, () => busStop.PassengersCount == 10 && passengers.IsRequestStop
                && UnityEngine.Object.FindObjectOfType<HDES_TP_RetarderAbsAsrOthers>().StopRequested.color.a == 1f);
            Assert.Empty((List<string>)instructor.Field(nameof(NetworkSyncTests.NetStation.Exceptions)));
            Assert.Empty(exceptions);
            instructor.Run(nameof(NetworkSyncTests.NetStation.Shutdown));
        }

        /// <summary>
        /// The instructor station's part, run on the other machine.
        /// </summary>
        public static class PloughInstructor
        {
            /// <summary>The instructor's reads of the plough's rotating light and floating mode, which the PI's snowplow panel shows.</summary>
            public static string SnowplowLamps()
            {
                var telemetry = NetworkSyncTests.NetStation.Station.Resolve<IGlobalTelemetryService>();
                return telemetry.GetValue(TelemetryId.RotaryLight) + " " + telemetry.GetValue(TelemetryId.FloatingMode);
            }

            /// <summary>The world pose of the part at the path given in the first copy the network spawned that has it, null while none has.</summary>
            public static float[] Spawned(string path)
            {
                Transform part = UnityEngine.Object.FindObjectsOfType<UnityEngine.Networking.NetworkIdentity>().Where(identity => !identity.netId.IsEmpty())
                    .Select(identity => identity.transform.Find(path)).FirstOrDefault(t => t != null);
                return part == null ? null : new[] { part.position.x, part.position.y, part.position.z, part.rotation.x, part.rotation.y, part.rotation.z, part.rotation.w };
            }

            /// <summary>Whether the beacon of a copy the network spawned turns (its animator's Rotate).</summary>
            public static bool Rotates()
            {
                return UnityEngine.Object.FindObjectsOfType<VehicleRotaryLightsSync>().Any(sync => !sync.netId.IsEmpty() && sync.animator.GetBool("Rotate"));
            }

            /// <summary>Where the spawned plough's lights stand and which of their lamps are lit, "model " first where they hang from a model.</summary>
            public static string Lights()
            {
                VehicleLightsDescriptor lights = UnityEngine.Object.FindObjectsOfType<UnityEngine.Networking.NetworkIdentity>().Where(identity => !identity.netId.IsEmpty())
                    .Select(identity => identity.GetComponent<VehicleLightsDescriptor>()).FirstOrDefault(descriptor => descriptor != null);
                return lights == null ? null : (lights.GetComponentInParent<VehicleMeshDescriptor>() != null ? "model " : "") + lights.transform.position.ToString("F1") + " "
                    + string.Join(",", lights.GetType().GetFields().Where(field => field.FieldType == typeof(Light[])).SelectMany(field => (Light[])field.GetValue(lights)).Where(lamp => lamp != null && lamp.enabled).Select(lamp => lamp.name));
            }

            /// <summary>What the PI's telemetry panel holds, and whether the global telemetry's vehicle is the trainee's (null while unknown).</summary>
            public static string TelemetryPanel()
            {
                Transform group = UnityEngine.Object.FindObjectOfType<HDES_PI_Telemetry>().TelemetryCanvasGroup.transform;
                var vehicles = NetworkSyncTests.NetStation.Scene.Resolve<VehicleDynamics.IVehicleService>();
                var telemetry = NetworkSyncTests.NetStation.Station.Resolve<IGlobalTelemetryService>();
                return vehicles.RemoteMotorVehicle == null ? null
                    : string.Join(" ", group.Cast<Transform>().Select(panel => panel.name)) + " " + (telemetry.VehicleInfo == vehicles.RemoteStaticInfo.HudData);
            }
        }

        /// <summary>
        /// The snow plough chosen on the practice screen; the instructor station, booted behind the
        /// checks, joins its session by its clicks: the reads its PI vehicle panel's beacon light and
        /// floating mode lamps show follow the plough's rotating light and floating mode buttons (on
        /// screen), on and off again, and its failure panel's hydraulic button breaks the plough's
        /// hydraulics. Its telemetry panel holds the trainee's vehicle's (its HUD data's) panel, that
        /// data the global telemetry's vehicle. The trainee ends the practice: the instructor is back
        /// at its main menu; it joins the trainee's next practice, the motorbike's, whose telemetry
        /// panel is the motorbike's and whose front and rear brakes its front and rear brake
        /// buttons break, and then the forklift's. Where the trainee has them, the instructor shows
        /// the plough's beacon turning with its rotating light, its lights hung from its model's copy
        /// with the rotating lamp lit, and its blade and left wing following
        /// their levers, the motorbike's handlebar turned by the rider's lean and the
        /// forklift's model. Nothing throws at either station (the copy of the
        /// plough carries no salt spreader handler, which only the trainee's own vehicle sets up).
        /// </summary>
        [Fact]
        public void ThePIsReadsFollowThePloughsRotatingLightAndFloatingMode()
        {
            NetworkSyncTests.OtherMachine instructor = NetworkSyncTests.OtherMachine.Get();
            instructor.Run(nameof(NetworkSyncTests.NetStation.Shutdown));
            var (scene, exceptions) = ChosenPractice(4, 0, BootedSimulation.Objects);
            Assert.Equal(VehicleDatabase.MenuKey.Snow_Plough, scene.Resolve<VehicleDynamics.IVehicleService>().StaticInfo.MenuKey);
            instructor.Run(nameof(NetworkSyncTests.NetStation.BootInstructorBehindTheChecks));
            NetworkSyncTests.JoinTheSession(instructor);
            var onScreen = Rewired.ReInput.players.GetPlayer("Default").controllers.GetControllerWithTag<Rewired.CustomController>("OnGUI");
            foreach (bool on in new[] { true, false })
            {
                foreach (int button in new[] { RewiredActions.SnowPlow_Snowplow_Rotary_Lights, RewiredActions.SnowPlow_Floating_Mode })
                    onScreen.SetButtonValue(VehicleSystemsTests.ActionName(button), on);
                string lamps = on ? "1 1" : "0 0";
                NetworkSyncTests.RunUntil(instructor, () => (string)instructor.Run(typeof(PloughInstructor), nameof(PloughInstructor.SnowplowLamps)) == lamps
                    && (bool)instructor.Run(typeof(PloughInstructor), nameof(PloughInstructor.Rotates)) == on
                    && (PloughInstructor.Lights() ?? "").EndsWith(on ? "Rotary" : " ") && instructor.Run(typeof(PloughInstructor), nameof(PloughInstructor.Lights)) as string == "model " + PloughInstructor.Lights());
            }
            onScreen.SetButtonValue(VehicleSystemsTests.ActionName(RewiredActions.SnowPlow_Blade_Control), true);
            foreach (int lever in new[] { RewiredActions.SnowPlow_Lift, RewiredActions.SnowPlow_Turn_Left })
                OnGUIControllerForRewired.Instance.SetAction(VehicleSystemsTests.Action(lever), 1f);
            var gui = scene.Resolve<IGUIService>();
            foreach (string vehicle in new[] { VehicleDatabase.MenuKey.Snow_Plough, VehicleDatabase.MenuKey.Yamaha_YBR_125, VehicleDatabase.MenuKey.Toyota_8FG })
            {
                if (vehicle != VehicleDatabase.MenuKey.Snow_Plough)
                {
                    HDES_FreePracticeMenu practice = TraineeFlowTests.Practice(gui);
                    for (int click = 0; click < (vehicle == VehicleDatabase.MenuKey.Yamaha_YBR_125 ? 6 : 5); click++)
                        TraineeFlowTests.Click(practice.GridGameObject.transform.GetChild(1).gameObject);
                    TraineeFlowTests.Click(practice.AcceptButton.gameObject);
                    TraineeFlowTests.TypeOnTheIdForm("52998224725");
                    scene = BootedSimulation.AwaitLoad();
                    instructor.Run(nameof(NetworkSyncTests.NetStation.LogIn));
                    NetworkSyncTests.JoinTheSession(instructor);
                }
                var user = (TellaDor.Vehicles.BaseUserVehicle)scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle;
                Assert.Equal(vehicle, scene.Resolve<VehicleDynamics.IVehicleService>().StaticInfo.MenuKey);
                OnGUIControllerForRewired.Instance.SetAction(VehicleSystemsTests.Action(RewiredActions.Motorcycle_Lean), 0.5f);
                string path = vehicle == VehicleDatabase.MenuKey.Snow_Plough ? "Blade/Left" : vehicle == VehicleDatabase.MenuKey.Yamaha_YBR_125 ? "Handlebar" : "RailPiston";
                Transform part = user.transform.Find(path) ?? user.Model3D.transform.Find(path);
                NetworkSyncTests.RunUntil(instructor, () =>
                {
                    var shown = (float[])instructor.Run(typeof(PloughInstructor), nameof(PloughInstructor.Spawned), path);
                    return (vehicle == VehicleDatabase.MenuKey.Toyota_8FG || Mathf.DeltaAngle(0f, part.localEulerAngles.y) > 10f) && shown != null && Vector3.Distance(part.position, new Vector3(shown[0], shown[1], shown[2])) < 1e-3f
                        && Quaternion.Angle(part.rotation, new Quaternion(shown[3], shown[4], shown[5], shown[6])) < 0.1f;
                });
                NetworkSyncTests.RunUntil(instructor, () => (string)instructor.Run(typeof(PloughInstructor), nameof(PloughInstructor.TelemetryPanel)) == "VehicleTelemetryPanel(Clone) True");
                var failures = vehicle == VehicleDatabase.MenuKey.Snow_Plough
                    ? new Dictionary<string, VehicleDynamics.Breakdown.Id> { { "Failure/HydraulicSystem", VehicleDynamics.Breakdown.Id.SnowPlowHydraulicFailure } }
                    : vehicle == VehicleDatabase.MenuKey.Yamaha_YBR_125
                    ? new Dictionary<string, VehicleDynamics.Breakdown.Id> { { "Failure/FrontBrake", VehicleDynamics.Breakdown.Id.FrontBrakeFailure }, { "Failure/BackBrake", VehicleDynamics.Breakdown.Id.RearBrakeFailure } }
                    : new Dictionary<string, VehicleDynamics.Breakdown.Id>();
                foreach (var failure in failures)
                {
                    instructor.Run(nameof(NetworkSyncTests.NetStation.ClickOnPIScreen), failure.Key);
                    NetworkSyncTests.RunUntil(instructor, () => user.BreakdownController.GetBrokendowns().Single(b => b.Id == failure.Value).IsBrokenDown);
                }
                TraineeFlowTests.Click(((Component)gui.CurrentScreen).transform.Find("EndExercise").gameObject);
                NetworkSyncTests.RunUntil(instructor, () => (bool)instructor.Run(nameof(NetworkSyncTests.NetStation.ShowsMainMenu)));
            }
            Assert.Empty((List<string>)instructor.Field(nameof(NetworkSyncTests.NetStation.Exceptions)));
            Assert.Empty(exceptions);
            instructor.Run(nameof(NetworkSyncTests.NetStation.Shutdown));
        }

        /// <summary>
        /// The snow plough chosen on the practice screen at spawn point 2, on a scenery whose ground
        /// is two stretches of deformable snow away from the scene's origin: the PI's 30 cm snow
        /// thickness button reaches the trainee's surface, the ground's snow height under the
        /// plough, on both stretches, which its blade, down, cuts as it moves. With its
        /// emergency and rotating lights on and its blade in the snow nothing is counted and nothing
        /// throws; an expansion joint in its sight with the blade down is counted once (56), a car
        /// parked beside it in the reach of its turned blade's throw once (61), and the blade lifted
        /// out of the snow once its confirmation time is past (54).
        /// </summary>
        [Fact]
        public void ThePIsSnowThicknessReachesThePloughsBladeAndItsSnowDetectorsCountTheirCasesOnce()
        {
            var (scene, exceptions) = ChosenPractice(4, 1, scenery =>
            {
                var installer = Resources.Load<GameObject>("EnvironmentInstaller").GetComponent<TellaDor.Services.EnvironmentService.EnvironmentInstaller>();
                installer.settings.hasDeformableSurface = true;
                installer.settings._deformableSurface = Resources.Load<GameObject>("Environment/DeformableSurface");
                BootedSimulation.Objects(scenery);
                // The spawn points face the way their lanes run; the second stands on the first of
                // two stretches of snow, away from the scene's origin.
                VehicleTests.AddSpawnZone(2, new Vector3(100f, 0f, 0f));
                foreach (SpawnPointDescriptor spawn in UnityEngine.Object.FindObjectsOfType<SpawnPointDescriptor>())
                    spawn.transform.rotation = Quaternion.identity;
                foreach (float x in new[] { 100f, 140f })
                {
                    var snow = new GameObject("Snow") { layer = LayerMask.NameToLayer("Water") };
                    snow.transform.position = new Vector3(x, -6f, 0f);
                    snow.AddComponent<BoxCollider>().size = new Vector3(40f, 1f, 40f);
                    snow.AddComponent<DeformableSurface>();
                }
            });
            TellaDor.Vehicles.IUserVehicle plough = scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle;
            var blade = (VehicleDynamics.SnowPlow)plough.Dynamics.GetInteriorComponent<VehicleDynamics.ISnowPlow>();
            var counted = new List<InfractionId>();
            scene.Resolve<IInfractionService>().SubscribeAnyInfraction(infraction => counted.Add(infraction.Id));
            // The cabin's emergency and rotating light switches and the blade control on, the lift and right blade levers held.
            void Drive(int frames, float lift, float turn = 0f)
            {
                for (int frame = 0; frame < frames; frame++)
                {
                    foreach (int action in new[] { RewiredActions.SnowPlow_Snowplow_Emergency_Lights, RewiredActions.SnowPlow_Snowplow_Rotary_Lights, RewiredActions.SnowPlow_Blade_Control })
                        OnGUIControllerForRewired.Instance.SetAction(VehicleSystemsTests.Action(action), true);
                    OnGUIControllerForRewired.Instance.SetAction(VehicleSystemsTests.Action(RewiredActions.SnowPlow_Lift), lift);
                    OnGUIControllerForRewired.Instance.SetAction(VehicleSystemsTests.Action(RewiredActions.SnowPlow_Turn_Right), turn);
                    UnityPlayer.Frame();
                }
            }

            PIButton(scene, RewiredActions.Environment_ThicknessSnow30);
            var surface = scene.Resolve<TellaDor.Services.EnvironmentService.IEnvironmentComponents>().DeformableSurfaceEnvironment;
            Assert.True(surface.EnableDeformation);
            Assert.Equal(TellaDor.Services.EnvironmentService.ThicknessSnowMode.Snow30, surface.ThicknessSnowDefault);
            // The physics' part: the plough moves at 5 m/s (the speed on its vehicle data, in mm/s).
            plough.Dynamics.VehicleBase.speed = 5f;
            plough.Dynamics.VehicleBase.data.Set(VehiclePhysics.Channel.Vehicle, 0, 5000);
            Drive(120, 0f);
            Assert.Equal(0.3f, blade.LeftBlade.AffectedHeight, 3);
            Assert.True(blade.LeftBlade.SnowRemovedAccumulated > 0f);
            // On to the next stretch of snow.
            ((Component)plough).transform.position += new Vector3(40f, 0f, 0f);
            Drive(30, 0f);
            Assert.Equal(0.3f, blade.LeftBlade.AffectedHeight, 3);
            Assert.Empty(counted);

            Transform sight = ((Component)plough.PerceptionController).transform;
            GameObject joint = new GameObject("ExpansionJoint");
            joint.transform.position = sight.position + 5f * sight.forward;
            joint.AddComponent<BoxCollider>().isTrigger = true;
            joint.AddComponent<MultiTag>().Tags.Add(Tags.ExpansionJoint);
            sight.GetComponentInChildren<ColliderAwareness>().OnTriggerEnter(joint.GetComponent<Collider>());
            Drive(60, 0f);
            Assert.Equal(new[] { InfractionId.HittingExpansionJoints }, counted);
            // A car parked on its right, 1.25 m from its side, in its sight: the right blade turned
            // out throws the snow onto it, counted once (61).
            GameObject car = new GameObject("ParkedCar");
            car.transform.position = sight.position + 3.5f * sight.right;
            car.AddComponent<BoxCollider>().size = new Vector3(2f, 1.5f, 4f);
            car.AddComponent<MultiTag>().Tags.Add(Tags.ParkedVehicle);
            sight.GetComponentInChildren<ColliderAwareness>().OnTriggerEnter(car.GetComponent<Collider>());
            Drive(200, 0f, 1f);
            Assert.Equal(new[] { InfractionId.HittingExpansionJoints, InfractionId.PourSnowOnVehicles }, counted);

            Drive(300, 1f);
            Assert.Equal(0f, blade.LeftBlade.AffectedHeight);
            Assert.Equal(new[] { InfractionId.HittingExpansionJoints, InfractionId.PourSnowOnVehicles, InfractionId.DrivingOnSnowWithoutShovel }, counted);
            Assert.Empty(exceptions);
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
                new DrivingErrorHistoryLog(new InfractionEventData(InfractionId.Collision, Category.Infraction, 2, "<collision>"))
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
