using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Orchestrator.Plugins;
using TellaDor.Services.Replay;
using TellaDor.Services.VR;
using TellaDor.SimulatorModes;
using UnityEngine;
using UnityEngine.UI;
using VehiclePhysics;
using Xunit;
using Zenject;
using static Simulator.Tests.GuiServiceTests;

namespace Simulator.Tests
{
    /// <summary>
    /// Recording and replay: the record service records the objects with a ReplayIdentity over the
    /// fixed steps and writes the replay file; the replay plugin opens it and the replay service
    /// spawns the recorded objects and plays them back.
    /// </summary>
    [Collection("Unity")]
    public class ReplayTests : IDisposable
    {
        private DiContainer container;
        private LoadComplete loadComplete;
        private readonly List<GameObject> spawned = new List<GameObject>();
        private readonly string session = Guid.NewGuid().ToString("N");
        private readonly string replayPath;
        private readonly IContextService context;
        private readonly ExerciseTemplate template;

        /// <summary>
        /// A scene's container under the project's global services (the configuration's exercise
        /// templates and telemetry folder, the context with the session and the exercise's
        /// parameters, the replay's file and assets); the objects recorded are the test data's.
        /// The orchestrator's load completion is raised by the test: it comes only from the scene
        /// orchestrator's load of a whole scene, which the first test runs.
        /// </summary>
        public ReplayTests()
        {
            container = ProjectServices.Make().CreateSubContainer();
            IConfiguration configuration = container.Resolve<IConfiguration>();
            template = configuration.ExerciseTemplatesDB["FREE_TRUCK"];
            Directory.CreateDirectory(configuration.GetStrValue("Configuration_TelemetryPath"));
            replayPath = Path.Combine(configuration.GetStrValue("Configuration_TelemetryPath"), "replay_" + session + ".rep");
            context = container.Resolve<IContextService>();
            context.SetVariableValue("SessionID", session);
            context.CurrentExerciseParameteres["SCENARIO"] = "City";
            context.CurrentExerciseParameteres["VEHICLE_TYPE"] = "Truck";
            Application.dataPath = Path.Combine(AppContext.BaseDirectory, "Data");
            UnityPlayer.FrameDeltaTime = Time.fixedDeltaTime;
            // No product's scene order: the services' instance counts start empty, whatever a test before left.
            SMKMonoInstaller.Configuration = null;

            container.Bind<ServiceHelper>().AsSingle();
            container.Bind<IOrchestrator>().FromInstance(Fake<IOrchestrator>.With(
                ("add_OnLoadComplete", a => loadComplete += (LoadComplete)a[0]),
                ("remove_OnLoadComplete", a => loadComplete -= (LoadComplete)a[0])));
            BundleCheck.Bind(container);
            container.Bind<ISpawnService>().To<SpawnService>().AsSingle();
            container.Resolve<ISpawnService>().OnGOSpawn += spawned.Add;
        }

        public void Dispose()
        {
            container.Resolve<ReplayFileManager>().CloseFile();
            File.Delete(replayPath);
        }

        private static Vector3 PositionAt(int index)
        {
            return new Vector3(index * 0.5f, 1f, 100f - index);
        }

        /// <summary>
        /// Records the fixed steps 0 to frames - 1 with a car of the scene; before each step
        /// <paramref name="step"/> moves it (or spawns and destroys objects); the exercise's end saves the file
        /// in the telemetry folder under the session's id.
        /// </summary>
        private void Record(int frames, Action<int, GameObject> step, Action beforeStart = null)
        {
            GameObject car = container.InstantiatePrefabResource("ReplayCar");
            var recordService = container.InstantiateComponent<RecordSceneService>(new GameObject("RecordService"));
            var exercise = new ExerciseConfiguration(template) { Id = "E1", Title = "Exercise", Description = "Exercise description", Scenery = "City" };
            recordService.InitializeInScene(exercise);
            beforeStart?.Invoke();
            loadComplete();

            for (int index = 0; index < frames; index++)
            {
                step(index, car);
                UnityPlayer.Frame();
            }
            recordService.OnExerciseEndInScene();
            recordService.FinalizeInScene();
            loadComplete = null;
            spawned.Clear();
        }

        private void MoveAlongLine(int index, GameObject car)
        {
            car.transform.position = PositionAt(index);
            car.transform.eulerAngles = new Vector3(0f, index * 3f, 0f);
        }

        private ReplayExerciseConfigurationPlugin OpenReplay(string path)
        {
            context.SetVariableValue("ReplayFilePath", path);
            var plugin = container.Instantiate<ReplayExerciseConfigurationPlugin>();
            plugin.Initialize(null);
            return plugin;
        }

        /// <summary>
        /// The replay service of the replay scene, with the car's prefab registered as the bundle
        /// manager registers it, once its file is cached (one frame).
        /// </summary>
        private ReplaySceneService StartReplayScene(IExerciseConfiguration exercise, params string[] prefabs)
        {
            foreach (string prefab in prefabs.Length == 0 ? new[] { "ReplayCar" } : prefabs)
                container.Resolve<ReplayRegisteredAssetsManager>().RegisterRuntimeGameObject(Resources.Load<GameObject>(prefab));
            var replayService = container.InstantiateComponent<ReplaySceneService>(new GameObject("ReplayService"));
            container.Bind<ISceneReplayService>().FromInstance(replayService);
            replayService.InitializeInScene(exercise);
            UnityPlayer.Frame();
            return replayService;
        }

        /// <summary>
        /// Ends the trainee's exercise, which saves the replay in the telemetry folder under the
        /// session; returns the file.
        /// </summary>
        private string EndExercise(DiContainer scene)
        {
            scene.Resolve<IOrchestrator>().InvokeEndExercise();
            string replay = Path.Combine(scene.Resolve<IConfiguration>().GetStrValue("Configuration_TelemetryPath"), "replay_" + session + ".rep");
            Assert.True(File.Exists(replay));
            return replay;
        }

        /// <summary>The instructor's replay scene after its boot, playing the file.</summary>
        private static DiContainer InstructorsReplay(string replay)
        {
            DiContainer instructor = BootedSimulation.Boot("STPI");
            instructor.Resolve<ISimulatorModes>().Mode = Mode.Replay;
            instructor.Resolve<IContextService>().SetVariableValue("ReplayFilePath", replay);
            DiContainer replayScene = BootedSimulation.Load(instructor);
            Assert.True(BootedSimulation.Loaded);
            return replayScene;
        }

        /// <summary>
        /// The trainee's simulation after the boot records while the exercise runs (its record
        /// service in the product's order) and, at the exercise's end, saves the replay in the
        /// telemetry folder under the session; the instructor's replay scene after its boot, in its
        /// product's replay order, opens
        /// that file, spawns the recorded truck's pieces from the replay assets the bundle manager
        /// registered (the scene's replay services object, which its replay installer registers),
        /// puts the replay cameras on its driving pivot and takes its mirrors, and plays back the
        /// truck's way, where the physics drove its body.
        /// </summary>
        [Fact]
        public void TheTraineesSceneRecordsTheExerciseAndTheInstructorsReplaySceneShowsIt()
        {
            DiContainer scene = BootedSimulation.Start();
            scene.Resolve<IContextService>().SetVariableValue("SessionID", session);
            var vehicles = scene.Resolve<VehicleDynamics.IVehicleService>();
            var truck = (TellaDor.Vehicles.BaseUserVehicle)vehicles.MainVehicle;
            for (int frame = 0; frame < 10 && vehicles.IsSpawning; frame++)
            {
                UnityPlayer.Frame();
            }
            Vector3 modelStart = truck.Model3D.transform.position;
            // Once spawned, the physics drives the truck's body along the spawn point's heading (east).
            Rigidbody body = VehicleTests.Drive.Body(truck, 10f);
            UnityPlayer.Run(40);
            body.velocity = Vector3.zero;
            Vector3 modelEnd = truck.Model3D.transform.position;
            UnityPlayer.Run(20);
            string replay = EndExercise(scene);
            DiContainer replayScene = InstructorsReplay(replay);
            var replayService = replayScene.Resolve<ISceneReplayService>();
            GameObject replayed = UnityEngine.Object.FindObjectsOfType<ReplayIdentity>().Single(identity => identity.ReplayId == "truck").gameObject;
            var cameras = (AWSReplayCameraService)replayScene.Resolve<IAWSPIPOCameraService>();
            UnityPlayer.Frame();
            Assert.Equal(replayed.transform.Find("Driving").position, cameras.PILogicCamera.CameraGameObject.transform.position);
            Assert.Equal(2, ((RearviewService)replayScene.Resolve<IRearviewService>()).Rearviews.Count);

            replayService.StartReplay(0f);
            UnityPlayer.Run(10);
            Vector3 shown = replayed.transform.position;
            Assert.Equal(modelStart.z, shown.z, 3);
            Assert.InRange(shown.x, modelStart.x + 1f, modelEnd.x - 1f);
            UnityPlayer.Run(80);
            Assert.True(Vector3.Distance(modelEnd, replayed.transform.position) < 1e-3f, modelEnd + " " + replayed.transform.position);
            File.Delete(replay);
        }

        [Fact]
        public void ARecordedCarIsSpawnedFromItsPrefabAndReplayedAlongItsRecordedPositions()
        {
            Record(60, MoveAlongLine);

            ReplayExerciseConfigurationPlugin plugin = OpenReplay(replayPath);
            Assert.Equal("E1", plugin.ExerciseConfiguration.Id);
            Assert.Equal(template.Title, plugin.ExerciseConfiguration.ExerciseTemplate.Title);
            Assert.Equal("Truck", plugin.ExerciseParams["VEHICLE_TYPE"]);

            ReplaySceneService replayService = StartReplayScene(plugin.ExerciseConfiguration);
            Assert.True(replayService.IsServiceReady);
            Assert.Equal("City", replayService.CurrentReplayHeader.Scenery);
            Assert.Equal(59, replayService.LastReplayIndex);
            GameObject car = Assert.Single(spawned);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<ReplayIdentity>());

            loadComplete();
            Assert.Equal(PositionAt(5), car.transform.position);

            replayService.StartReplay(0f);
            for (int frame = 0; frame < 30; frame++)
            {
                UnityPlayer.Frame();
                int index = replayService.CurrentReplayIndex;
                Assert.True(Vector3.Distance(PositionAt(index), car.transform.position) < 1e-3f, "index " + index + ": " + car.transform.position);
                Assert.Equal(index * 3f, car.transform.eulerAngles.y, 1);
            }
            Assert.True(replayService.IsPlaying);

            UnityPlayer.Run(40);
            Assert.False(replayService.IsPlaying);
            replayService.FinalizeInScene();
            Assert.False(container.Resolve<ReplayFileManager>().IsOpen);
        }

        [Fact]
        public void APlayingReplayReportsItsProgress()
        {
            Record(40, MoveAlongLine);
            ReplaySceneService replayService = StartReplayScene(OpenReplay(replayPath).ExerciseConfiguration);
            var progress = new List<float>();
            replayService.OnReplayProgress += progress.Add;

            replayService.StartReplay(0f);
            UnityPlayer.Run(5);

            Assert.Equal(5, progress.Count);
            Assert.Equal((float)replayService.CurrentReplayIndex / replayService.LastReplayIndex, progress[4]);
        }

        [Fact]
        public void TheReplaySceneEndsWhileItsReplayPlays()
        {
            Record(40, MoveAlongLine);
            ReplaySceneService replayService = StartReplayScene(OpenReplay(replayPath).ExerciseConfiguration);
            replayService.StartReplay(0f);
            UnityPlayer.Frame();
            var exceptions = new List<string>();
            Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Exception) exceptions.Add(message); };

            replayService.FinalizeInScene();
            UnityPlayer.Run(3);

            Assert.Empty(exceptions);
        }

        /// <summary>
        /// Nothing is recorded while the car stands still, and a jump of more than ten units is
        /// shown as a jump, not blended across.
        /// </summary>
        [Fact]
        public void AStillCarHoldsItsPlaceAndAJumpIsNotBlended()
        {
            Vector3 parked = new Vector3(5f, 0f, 5f);
            Vector3 far = new Vector3(50f, 0f, 5f);
            Record(40, (index, car) =>
            {
                if (index == 0 || index == 20)
                    car.transform.position = index == 0 ? parked : far;
            });

            ReplaySceneService replayService = StartReplayScene(OpenReplay(replayPath).ExerciseConfiguration);
            GameObject replayed = Assert.Single(spawned);

            replayService.StartReplay(0f);
            for (int frame = 0; frame < 20; frame++)
            {
                UnityPlayer.Frame();
                Vector3 expected = replayService.CurrentReplayIndex < 20 ? parked : far;
                Assert.Equal(expected, replayed.transform.position);
            }
        }

        /// <summary>
        /// An object spawned while recording is recorded from then on, and one destroyed keeps what
        /// it recorded before; both are spawned again for the replay.
        /// </summary>
        [Fact]
        public void ObjectsSpawnedOrDestroyedWhileRecordingAreReplayed()
        {
            GameObject late = null;
            Record(40, (index, car) =>
            {
                MoveAlongLine(index, car);
                if (index == 10)
                    late = container.Resolve<ISpawnService>().Spawn(Resources.Load<GameObject>("ReplayCar"));
                if (late != null)
                    late.transform.position = new Vector3(-index, 0f, 0f);
                if (index == 20)
                    UnityEngine.Object.Destroy(car);
            });

            ReplaySceneService replayService = StartReplayScene(OpenReplay(replayPath).ExerciseConfiguration);

            Assert.Equal(2, spawned.Count);
            replayService.StartReplay(0.75f);
            UnityPlayer.Frame();
            int index = replayService.CurrentReplayIndex;
            Assert.Equal(PositionAt(20), spawned[0].transform.position);
            Assert.Equal(new Vector3(-index, 0f, 0f), spawned[1].transform.position);
        }

        /// <summary>
        /// The replay screen of the data folder, shown as the GUI service shows a screen: its
        /// descriptors get their handlers, which drive the scene's replay service.
        /// </summary>
        private GameObject ShowReplayScreen()
        {
            container.DeclareSignal<ExitGUIControlSignal>();
            DescriptorsToComponentsInstaller.Install(container);
            string testData = Application.dataPath;
            Application.dataPath = DataPath();
            GameObject screen = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("ReplayScreen"));
            container.InjectGameObject(screen);
            Application.dataPath = testData;
            screen.GetComponent<AbstractHScreen>().ShowScreen(null);
            return screen;
        }

        /// <summary>
        /// The replay panel's play and pause buttons start and stop the replay, a position picked
        /// on its slider while paused is shown, and the slider and time follow the replay.
        /// </summary>
        [Fact]
        public void TheReplayPanelPlaysPausesAndMovesTheReplayAndFollowsIt()
        {
            Record(60, MoveAlongLine);
            ReplaySceneService replayService = StartReplayScene(OpenReplay(replayPath).ExerciseConfiguration);
            GameObject car = Assert.Single(spawned);
            var descriptor = ShowReplayScreen().GetComponentInChildren<HDES_Replay>();
            Assert.NotNull(descriptor.GetComponent<HCOM_Replay>());

            descriptor.playButton.OnPointerClick(null);
            UnityPlayer.Run(10);
            Assert.True(replayService.IsPlaying);
            Assert.Equal((float)replayService.CurrentReplayIndex / 59, descriptor.slider.Value, 4);
            Assert.Equal("00:00 / 00:01", descriptor.replayTime.text);

            descriptor.pauseButton.OnPointerClick(null);
            int pausedAt = replayService.CurrentReplayIndex;
            UnityPlayer.Run(5);
            Assert.Equal(pausedAt, replayService.CurrentReplayIndex);

            descriptor.slider.OnPointerDown(null);
            UnityPlayer.Frame();
            descriptor.slider.slider.value = 0.5f;
            descriptor.slider.OnPointerClick(null);
            UnityPlayer.Frame();
            Assert.Equal(29, replayService.CurrentReplayIndex);
            Assert.True(Vector3.Distance(PositionAt(29), car.transform.position) < 1e-3f);
            Assert.Equal(29f / 59, descriptor.slider.Value, 4);
            Assert.False(replayService.IsPlaying);
        }

        /// <summary>
        /// The replay's general panel shows the recorded session and the simulator it came from,
        /// leaves the student empty when none was recorded, and its exit button leaves the session.
        /// </summary>
        [Fact]
        public void TheGeneralPanelShowsTheRecordedSessionAndItsExitLeavesIt()
        {
            Record(20, MoveAlongLine);
            ReplaySceneService replayService = StartReplayScene(OpenReplay(replayPath).ExerciseConfiguration);
            context.SetVariableValue("Remote_Serial_Number", "SN-7");
            context.SetVariableValue("Remote_IP", "127.0.0.1");
            var descriptor = ShowReplayScreen().GetComponentInChildren<HDES_Replay_GeneralPanel>();
            bool exited = false;
            container.Resolve<ExitGUIControlSignal>().Listen(() => exited = true);

            Assert.Equal("SN-7", descriptor.SimulatorText.text);
            Assert.Equal("IP 127.0.0.1", descriptor.IPText.text);
            Assert.Equal(DateTime.Now.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture), descriptor.DateText.text);
            Assert.Matches("^[0-2][0-9]:[0-5][0-9]$", descriptor.HourText.text);
            Assert.True(string.IsNullOrEmpty(descriptor.StudentNameText.text));

            descriptor.ExitSession.onClick.Invoke();
            Assert.True(exited);
        }

        /// <summary>
        /// The resolver adds the recorders where they find what they record: a cyclist's turning,
        /// particles and dust are recorded and replayed, a car gets none of these recorders.
        /// </summary>
        [Fact]
        public void RecordersAreAddedWhereTheyFindWhatTheyRecord()
        {
            GameObject cyclist = null;
            Animator animator = null;
            Record(40, (index, car) =>
            {
                if (index == 0)
                {
                    Assert.Null(car.GetComponent<ReplayCyclistAnimationRecorder>());
                    Assert.Null(car.GetComponent<ReplayParticleSystemRecorder>());
                    Assert.NotNull(cyclist.GetComponent<ReplayCyclistAnimationRecorder>());
                    Assert.NotNull(cyclist.GetComponent<ReplayParticleSystemRecorder>());
                    Assert.NotNull(cyclist.GetComponent<ReplayTrafficVehicleParticlesRecorder>());
                }
                animator.SetFloat(ReplayCyclistAnimationRecorder.TurningCoefId, index * 0.1f);
                if (index == 20)
                    cyclist.GetComponent<ParticleSystem>().Stop();
            }, () =>
            {
                cyclist = container.InstantiatePrefabResource("ReplayCyclist");
                cyclist.GetComponent<ParticleSystem>().Play();
                animator = cyclist.GetComponent<Animator>();
            });

            ReplaySceneService replayService = StartReplayScene(OpenReplay(replayPath).ExerciseConfiguration, "ReplayCar", "ReplayCyclist");
            GameObject replayed = spawned.Find(go => go.GetComponent<ParticleSystem>() != null);
            Assert.Null(spawned.Find(go => go != replayed).GetComponent<ReplayCyclistAnimationPlayer>());

            replayService.StartReplay(0f);
            for (int frame = 0; frame < 20; frame++)
            {
                UnityPlayer.Frame();
                int index = replayService.CurrentReplayIndex;
                Assert.Equal(index * 0.1f, replayed.GetComponent<Animator>().GetFloat(ReplayCyclistAnimationRecorder.TurningCoefId), 3);
                Assert.Equal(index < 20, replayed.GetComponent<ParticleSystem>().isPlaying);
            }
        }

        /// <summary>
        /// The user vehicle's parts: its wheels turn, an optional part shows and a light switches
        /// on and off as recorded, each sampled at its recorder's rate (wheels 30, lights 10 and
        /// optional parts once per second, at 50 steps per second).
        /// </summary>
        [Fact]
        public void AVehiclesWheelsOptionalPartsAndLightsAreReplayedAtTheirRates()
        {
            GameObject truck = null;
            Record(60, (index, car) =>
            {
                if (index == 0)
                {
                    Assert.NotNull(truck.GetComponent<ReplayUserVehicleWheelRecorder>());
                    Assert.NotNull(truck.GetComponent<ReplayUserVehicleOptionalGoRecorder>());
                    Assert.NotNull(truck.GetComponent<ReplayUserVehicleLightsRecorder>());
                }
                truck.transform.Find("Wheel").localEulerAngles = new Vector3(index * 5f, 0f, 0f);
                truck.transform.Find("Beacon").gameObject.SetActive(index >= 10);
                truck.transform.Find("Brake").GetComponent<Light>().enabled = index >= 20 && index < 30;
            }, () => truck = container.InstantiatePrefabResource("ReplayTruck"));

            ReplaySceneService replayService = StartReplayScene(OpenReplay(replayPath).ExerciseConfiguration, "ReplayCar", "ReplayTruck");
            GameObject replayed = spawned.Find(go => go.GetComponent<WheelsDescriptor>() != null);

            replayService.StartReplay(0f);
            for (UnityPlayer.Frame(); replayService.IsPlaying; UnityPlayer.Frame())
            {
                int index = replayService.CurrentReplayIndex;
                Assert.True(Quaternion.Angle(Quaternion.Euler(index / 2 * 2 * 5f, 0f, 0f), replayed.transform.Find("Wheel").rotation) < 0.1f, "index " + index);
                Assert.Equal(index >= 50, replayed.transform.Find("Beacon").gameObject.activeSelf);
                Assert.Equal(index >= 20 && index < 30, replayed.transform.Find("Brake").GetComponent<Light>().enabled);
            }
            Assert.Equal(59, replayService.CurrentReplayIndex);
        }

        /// <summary>
        /// A traffic crash's vehicles are replayed, and when the crash is removed while recording
        /// its vehicles are parked where the scenery keeps unused assets, one rate step (30) after
        /// its last entry.
        /// </summary>
        [Fact]
        public void ARemovedTrafficCrashParksItsVehiclesOneRateStepAfterItsLastEntry()
        {
            var scenery = new GameObject("Scenery").AddComponent<SceneryData>();
            scenery.unusedAssetsPosition = new Vector3(0f, -100f, 0f);
            container.Resolve<ISceneryService>().SceneryData = scenery;
            GameObject crash = null;
            Record(80, (index, car) =>
            {
                if (index == 0)
                    Assert.NotNull(crash.GetComponent<ReplayTrafficCrashRecorder>());
                if (index <= 20)
                    crash.transform.GetChild(1).position = new Vector3(index, 0f, 0f);
                if (index == 20)
                    UnityEngine.Object.Destroy(crash);
            }, () => crash = container.InstantiatePrefabResource("ReplayTrafficCrash"));

            ReplaySceneService replayService = StartReplayScene(OpenReplay(replayPath).ExerciseConfiguration, "ReplayCar", "ReplayTrafficCrash");
            Transform carB = spawned.Find(go => go.transform.childCount == 2).transform.GetChild(1);

            Assert.True(replayService.IsServiceReady);
            replayService.StartReplay(0.26f);
            for (UnityPlayer.Frame(); replayService.IsPlaying; UnityPlayer.Frame())
            {
                int index = replayService.CurrentReplayIndex;
                Vector3 expected = index < 50 ? new Vector3(20f, 0f, 0f) : scenery.unusedAssetsPosition;
                Assert.Equal(expected, carB.position);
            }
        }

        /// <summary>
        /// A vehicle's parts through the resolver: an articulated bus's door leaves (their animator
        /// switched off in the replay), bellows sections and windshield glass (broken, then muddy,
        /// as GlassHelper sets it) and a motorbike's handlebar turning right then left, as its
        /// handler turns it, are recorded at their rates and replayed.
        /// </summary>
        [Fact]
        public void ABussDoorsBellowsAndGlassAndAMotorbikesHandlebarAreRecordedAndReplayedThroughTheResolver()
        {
            GameObject bus = null;
            GameObject motorbike = null;
            Material glass = null;
            VehicleBase physics = new GameObject("Physics").AddComponent<VPVehicleController>();
            Func<int, float> steerAt = index => index < 30 ? index * 0.03f : (30 - index) * 0.03f;
            VehicleDynamics.HandlebarHandler handlebar = null;
            Record(60, (index, car) =>
            {
                bus.transform.Find("FrontDoor/Door_01").localEulerAngles = new Vector3(0f, index * 2f, 0f);
                bus.transform.Find("Model/root/Section2").localEulerAngles = new Vector3(0f, index, 0f);
                if (index == 25)
                    new GlassHelper(bus).SetInteriorGlassState(glass, TellaDor.Vehicles.GLASS_STATE.BROKEN);
                if (index == 50)
                    new GlassHelper(bus).SetInteriorGlassState(glass, TellaDor.Vehicles.GLASS_STATE.MUD);
                // The steering as the input modules write it on the vehicle's bus.
                physics.data.Set(Channel.Input, 0, (int)(steerAt(index) * VehicleDynamics.Utils.InputAxisScale));
                handlebar.Update();
            }, () =>
            {
                bus = container.InstantiatePrefabResource("ReplayBus");
                glass = bus.GetComponent<VehicleMeshDescriptor>().mainSkinnedMesh.sharedMaterial;
                motorbike = container.InstantiatePrefabResource("ReplayMotorbike");
                var input = motorbike.AddComponent<VehicleDynamics.VehicleInput>();
                input.SetVehiclePhysics(physics);
                handlebar = new VehicleDynamics.HandlebarHandler(input, motorbike.GetComponent<HandlebarDescriptor>());
            });

            ReplaySceneService replayService = StartReplayScene(OpenReplay(replayPath).ExerciseConfiguration, "ReplayCar", "ReplayBus", "ReplayMotorbike");
            Transform replayedBus = spawned.Find(go => go.GetComponent<DoorsHandler>() != null).transform;
            Transform replayedHandlebar = spawned.Find(go => go.GetComponent<HandlebarDescriptor>() != null).transform.Find("Handlebar");
            Assert.False(replayedBus.Find("FrontDoor").GetComponent<Animator>().enabled);

            replayService.StartReplay(0f);
            for (UnityPlayer.Frame(); replayService.IsPlaying; UnityPlayer.Frame())
            {
                int index = replayService.CurrentReplayIndex;
                int entry = index / 2 * 2;
                Assert.True(Quaternion.Angle(Quaternion.Euler(0f, entry * 2f, 0f), replayedBus.Find("FrontDoor/Door_01").rotation) < 0.1f, "door at " + index);
                Assert.True(Quaternion.Angle(Quaternion.Euler(0f, entry, 0f), replayedBus.Find("Model/root/Section2").rotation) < 0.1f, "bellows at " + index);
                Assert.Equal(index >= 25 ? 1f : 0f, glass.GetFloat(GlassHelper.BROKEN_GLASS_SHADER_PROPERTY));
                Assert.Equal(index >= 50 ? 1f : 0f, glass.GetFloat(GlassHelper.MUD_GLASS_SHADER_PROPERTY));
                Assert.True(Quaternion.Angle(Quaternion.Euler(0f, steerAt(entry) * 30f, 0f), replayedHandlebar.localRotation) < 2f,
                    "handlebar at " + index + ": " + replayedHandlebar.localEulerAngles);
            }
        }

        /// <summary>
        /// A pedestrian's walk, as its controller sets it on the animator from the traffic AI's
        /// inputs, is replayed blended between its entries (on the replay's asset of the pedestrian,
        /// which has no controller); a crossing entity hit by the user vehicle has its animation
        /// stopped from the hit on, and running again when the replay goes back before it.
        /// </summary>
        [Fact]
        public void APedestriansWalkIsBlendedAndACrossingEntityStopsFromWhereItWasHit()
        {
            GameObject pedestrian = null;
            GameObject crossing = null;
            var userVehicle = new GameObject("UserVehicle") { layer = LayerMask.NameToLayer("P_UserVehicle") }.AddComponent<BoxCollider>();
            Record(60, (index, car) =>
            {
                pedestrian.GetComponent<TSTrafficAI>().OnUpdateAI?.Invoke(-index * 0.01f, 0f, index * 0.01f, false);
                if (index == 30)
                    crossing.SendMessage("OnCollisionEnter", new Collision { collider = userVehicle });
            }, () =>
            {
                pedestrian = container.InstantiatePrefabResource("ReplayPedestrian");
                crossing = container.InstantiatePrefabResource("ReplayCrossing");
            });

            ReplaySceneService replayService = StartReplayScene(OpenReplay(replayPath).ExerciseConfiguration, "ReplayCar", "ReplayPedestrianAsset", "ReplayCrossing");
            Animator walk = spawned.Find(go => go.name.StartsWith("ReplayPedestrianAsset")).GetComponent<Animator>();
            Animator crossingAnimation = spawned.Find(go => go.GetComponent<CrossingEntityMovement>() != null).GetComponentInChildren<Animator>();

            replayService.StartReplay(0f);
            for (UnityPlayer.Frame(); replayService.CurrentReplayIndex <= 56; UnityPlayer.Frame())
            {
                int index = replayService.CurrentReplayIndex;
                // Each step records what the controller set from the inputs of the step before.
                Assert.Equal((index - 1) * 0.01f, walk.GetFloat(ReplayPedestrianUtils.SpeedId), 4);
                Assert.Equal((index - 1) * -0.45f, walk.GetFloat(ReplayPedestrianUtils.DirectionId), 3);
                Assert.Equal(index < 30, crossingAnimation.enabled);
            }

            replayService.StartReplay(0.25f);
            UnityPlayer.Frame();
            Assert.True(crossingAnimation.enabled);
        }

        /// <summary>
        /// The environment of the trainee's scene, recorded on its replay services object once per
        /// second, is handed back to the instructor's replay scene's environment service only
        /// where it changed: the daytime, the weather with its intensity, a modifier switched on
        /// and then off again.
        /// </summary>
        [Fact]
        public void TheEnvironmentIsHandedBackToTheEnvironmentServiceWhereItChanged()
        {
            DiContainer scene = BootedSimulation.Start();
            scene.Resolve<IContextService>().SetVariableValue("SessionID", session);
            var environment = scene.Resolve<IEnvironmentService>();
            for (int index = 0; index < 250; index++)
            {
                if (index == 25)
                    environment.SetModifier(TDaytime.NIGHT);
                if (index == 75)
                {
                    environment.SetModifier(TWeather.RAINY);
                    environment.UpIntensity();
                    environment.UpIntensity();
                    environment.SetModifier(TModifier.FOG);
                }
                if (index == 125)
                    environment.SetModifier(TModifier.FOG);
                UnityPlayer.Frame();
            }
            string replay = EndExercise(scene);

            DiContainer replayScene = InstructorsReplay(replay);
            var replayed = replayScene.Resolve<IEnvironmentService>();
            var changes = new List<string>();
            replayed.OnModifierEnabled += modifier => changes.Add("+" + modifier.ModifierType);
            replayed.OnModifierDisabled += modifier => changes.Add("-" + modifier.ModifierType);
            replayScene.Resolve<ISceneReplayService>().StartReplay(0f);
            UnityPlayer.Run(300);

            Assert.Equal(TDaytime.NIGHT, replayed.EnvironmentConfig.CurrentDaytime);
            Assert.Equal(TWeather.RAINY, replayed.EnvironmentConfig.CurrentWeather);
            Assert.Equal(TIntensity.HIGH, replayed.EnvironmentConfig.CurrentIntensity);
            Assert.Equal(1, changes.Count(change => change == "+FOG"));
            Assert.Equal(1, changes.Count(change => change == "-FOG"));
            Assert.DoesNotContain(replayed.EnvironmentConfig.ModifiersApplied, m => m.ModifierType == TModifiers.FOG);
            File.Delete(replay);
        }

        [Fact]
        public void AReplayWhosePrefabIsNotRegisteredNeverBecomesReady()
        {
            Record(20, MoveAlongLine);

            ReplaySceneService replayService = StartReplayScene(OpenReplay(replayPath).ExerciseConfiguration, "ReplayCyclist");
            UnityPlayer.Run(3);

            Assert.False(replayService.IsServiceReady);
            Assert.Empty(spawned);
        }

        [Fact]
        public void TheReplayServiceFailsWhenNoReplayFileIsOpen()
        {
            var failures = new List<(int, int, string)>();
            var replayService = container.InstantiateComponent<ReplaySceneService>(new GameObject("ReplayService"));
            replayService.OnServiceFailed += (s, group, code, reason) => failures.Add((group, code, reason));

            replayService.InitializeInScene(null);

            Assert.Equal((36, 6, "binary_reader_null"), Assert.Single(failures));
        }

        /// <summary>
        /// A missing file and a file that is no replay both fail the plugin (file not found) once,
        /// throw nothing, go no further and leave no file open.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TheReplayPluginFailsOnAMissingOrForeignFile(bool foreignFile)
        {
            if (foreignFile)
                File.WriteAllText(replayPath, "telemetry;1;2;3");
            context.SetVariableValue("ReplayFilePath", replayPath);
            var plugin = container.Instantiate<ReplayExerciseConfigurationPlugin>();
            var errors = new List<(int, int)>();
            plugin.OnPluginError += (group, code, reason) => errors.Add((group, code));
            plugin.OnPluginInitialized += p => errors.Add((0, 0));

            plugin.Initialize(null);

            Assert.Equal((43, 5), Assert.Single(errors));
            Assert.False(container.Resolve<ReplayFileManager>().IsOpen);
        }
    }
}
