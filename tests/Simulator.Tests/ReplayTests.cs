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
        private readonly string session = Guid.NewGuid().ToString("N");
        private DiContainer project;
        private DiContainer traineeScene;
        private string replayPath;

        public void Dispose()
        {
            if (replayPath != null)
                File.Delete(replayPath);
        }

        private static Vector3 PositionAt(int index)
        {
            return new Vector3(index * 0.5f, 1f, 100f - index);
        }

        /// <summary>A prefab of the test data.</summary>
        private static GameObject TestPrefab(string name)
        {
            string dataPath = Application.dataPath;
            Application.dataPath = Path.Combine(AppContext.BaseDirectory, "Data");
            GameObject prefab = Resources.Load<GameObject>(name);
            Application.dataPath = dataPath;
            return prefab;
        }

        /// <summary>An object of the test data made by the project's container (the scenery's part).</summary>
        private GameObject Make(string prefab)
        {
            return project.InstantiatePrefab(TestPrefab(prefab));
        }

        /// <summary>
        /// The trainee's simulation after the boot, its scenery holding a car of the test data (and
        /// what beforeStart makes), which the record service records from the load's completion on,
        /// one fixed step a frame; before each step <paramref name="step"/> moves it (or spawns and
        /// destroys objects); the exercise's end saves the replay under the session.
        /// </summary>
        private void Record(int frames, Action<int, GameObject> step, Action beforeStart = null)
        {
            project = BootedSimulation.Boot();
            BootedSimulation.Login(project);
            GameObject car = null;
            DiContainer scene = traineeScene = BootedSimulation.Load(project, scenery =>
            {
                BootedSimulation.Objects(scenery);
                car = Make("ReplayCar");
                beforeStart?.Invoke();
            });
            Assert.True(BootedSimulation.Loaded);
            scene.Resolve<IContextService>().SetVariableValue("SessionID", session);
            UnityPlayer.FrameDeltaTime = Time.fixedDeltaTime;
            for (int index = 0; index < frames; index++)
            {
                step(index, car);
                UnityPlayer.Frame();
            }
            replayPath = EndExercise(scene);
        }

        private void MoveAlongLine(int index, GameObject car)
        {
            car.transform.position = PositionAt(index);
            car.transform.eulerAngles = new Vector3(0f, index * 3f, 0f);
        }

        /// <summary>
        /// The instructor's replay scene of the recorded file, the test data's prefabs (by default
        /// the car's) registered as the bundle manager registers its assets; its replay service.
        /// </summary>
        private ReplaySceneService Replay(params string[] prefabs)
        {
            DiContainer replayScene = InstructorsReplay(replayPath, prefabs.Length == 0 ? new[] { "ReplayCar" } : prefabs);
            UnityPlayer.FrameDeltaTime = Time.fixedDeltaTime;
            return (ReplaySceneService)replayScene.Resolve<ISceneReplayService>();
        }

        /// <summary>The replayed objects of the test data's id.</summary>
        private static GameObject[] Replayed(string replayId)
        {
            return UnityEngine.Object.FindObjectsOfType<ReplayIdentity>().Where(identity => identity.ReplayId == replayId).Select(identity => identity.gameObject).ToArray();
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
        private static DiContainer InstructorsReplay(string replay, params string[] prefabs)
        {
            DiContainer instructor = BootedSimulation.Boot("STPI");
            foreach (string prefab in prefabs)
                instructor.Resolve<ReplayRegisteredAssetsManager>().RegisterRuntimeGameObject(TestPrefab(prefab));
            instructor.Resolve<ISimulatorModes>().Mode = Mode.Replay;
            instructor.Resolve<IContextService>().SetVariableValue("ReplayFilePath", replay);
            return BootedSimulation.Load(instructor);
        }

        /// <summary>
        /// The trainee's simulation after the boot, its practice the motorbike chosen on the
        /// practice screen, records while the exercise runs (its record service in the product's
        /// order) and, at the exercise's end, saves the replay in the telemetry folder under the
        /// session; the instructor's replay scene after its boot, in its product's replay order,
        /// opens that file, spawns the recorded bike's pieces from the replay assets the bundle
        /// manager registered (the scene's replay services object, which its replay installer
        /// registers), puts the replay cameras on its driving pivot and takes its mirrors (their
        /// pivots on its handlebar), and plays back the bike's way, where the physics drove its body.
        /// </summary>
        [Fact]
        public void TheTraineesSceneRecordsTheExerciseAndTheInstructorsReplaySceneShowsIt()
        {
            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.BehindTheLicence(boot);
            BootedSimulation.RegisterScenes(boot);
            HDES_FreePracticeMenu practice = TraineeFlowTests.Practice(boot.Resolve<IGUIService>());
            // The vehicle's button, clicked six times, shows the motorbike.
            for (int click = 0; click < 6; click++)
                TraineeFlowTests.Click(practice.GridGameObject.transform.GetChild(1).gameObject);
            TraineeFlowTests.Click(practice.AcceptButton.gameObject);
            TraineeFlowTests.TypeOnTheIdForm("52998224725");
            DiContainer scene = BootedSimulation.AwaitLoad();
            Assert.True(BootedSimulation.Loaded);
            scene.Resolve<IContextService>().SetVariableValue("SessionID", session);
            var vehicles = scene.Resolve<VehicleDynamics.IVehicleService>();
            var motorbike = (TellaDor.Vehicles.BaseUserVehicle)vehicles.MainVehicle;
            Assert.Equal(VehicleDatabase.MenuKey.Yamaha_YBR_125, vehicles.StaticInfo.MenuKey);
            for (int frame = 0; frame < 10 && vehicles.IsSpawning; frame++)
            {
                UnityPlayer.Frame();
            }
            Vector3 modelStart = motorbike.Model3D.transform.position;
            // Once spawned, the physics drives the bike's body along the spawn point's heading (east).
            Rigidbody body = VehicleTests.Drive.Body(motorbike, 10f);
            UnityPlayer.Run(40);
            body.velocity = Vector3.zero;
            Vector3 modelEnd = motorbike.Model3D.transform.position;
            UnityPlayer.Run(20);
            string replay = EndExercise(scene);
            DiContainer replayScene = InstructorsReplay(replay);
            Assert.True(BootedSimulation.Loaded);
            var replayService = replayScene.Resolve<ISceneReplayService>();
            GameObject replayed = Assert.Single(Replayed("ybr125"));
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

            ReplaySceneService replayService = Replay();
            Assert.True(BootedSimulation.Loaded);
            Assert.Equal(59, replayService.LastReplayIndex);
            GameObject car = Assert.Single(Replayed("testcar"));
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
            Assert.False(ProjectContext.Instance.Container.Resolve<ReplayFileManager>().IsOpen);
        }

        /// <summary>A playing replay reports its progress each step, and its scene may end while it plays.</summary>
        [Fact]
        public void APlayingReplayReportsItsProgressAndItsSceneEndsWhileItPlays()
        {
            Record(40, MoveAlongLine);
            ReplaySceneService replayService = Replay();
            var progress = new List<float>();
            replayService.OnReplayProgress += progress.Add;

            replayService.StartReplay(0f);
            UnityPlayer.Run(5);

            Assert.Equal(5, progress.Count);
            Assert.Equal((float)replayService.CurrentReplayIndex / replayService.LastReplayIndex, progress[4]);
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

            ReplaySceneService replayService = Replay();
            GameObject replayed = Assert.Single(Replayed("testcar"));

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
        /// it recorded before; both are spawned again for the replay, as are the scenery's traffic
        /// pedestrian and the accident and broken car the PI's buttons place, where they were.
        /// </summary>
        [Fact]
        public void ObjectsSpawnedOrDestroyedWhileRecordingAreReplayed()
        {
            GameObject late = null;
            string traffic = null;
            Record(40, (index, car) =>
            {
                MoveAlongLine(index, car);
                if (index == 10)
                    late = traineeScene.Resolve<ISpawnService>().Spawn(TestPrefab("ReplayCar"));
                if (late != null)
                    late.transform.position = new Vector3(-index, 0f, 0f);
                if (index == 20)
                    UnityEngine.Object.Destroy(car);
                if (index == 39)
                {
                    traineeScene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle.Dynamics.VehicleBase.speed = 10f;
                    TelemetryTests.PIButton(traineeScene, RewiredActions.Traffic_Accident);
                    TelemetryTests.PIButton(traineeScene, RewiredActions.Traffic_Broken_Car);
                    traffic = Placed();
                }
            }, () => TrafficMiningTests.CrossingRoad(UnityEngine.Object.FindObjectOfType<SceneryData>()));

            ReplaySceneService replayService = Replay();
            Assert.Equal("accident brokencar trafficpedestrian", string.Join(" ", traffic.Split(' ').Select(placed => placed.Split('(')[0])));
            Assert.Equal(traffic, Placed());

            GameObject[] cars = Replayed("testcar");
            Assert.Equal(2, cars.Length);
            replayService.StartReplay(0.75f);
            UnityPlayer.Frame();
            int index = replayService.CurrentReplayIndex;
            Assert.Contains(cars, car => car.transform.position == PositionAt(20));
            Assert.Contains(cars, car => car.transform.position == new Vector3(-index, 0f, 0f));
        }

        /// <summary>
        /// The scenery's traffic cars, their dip lights switched on by the PI's night button and off
        /// again by its day button while recording, show them on and then off in the replay in
        /// their chassis renderer's property block, where the live car sets them and the recorder
        /// reads them, as they show their dip light.
        /// </summary>
        [Fact]
        public void TrafficCarsLightsAreReplayedIntoTheirChassisRenderersPropertyBlock()
        {
            Record(40, (index, car) =>
            {
                if (index == 5 || index == 25)
                    TelemetryTests.PIButton(traineeScene, index == 5 ? RewiredActions.Environment_SetTimeNight : RewiredActions.Environment_SetTimeDay);
            });

            ReplaySceneService replayService = Replay();
            SMKTrafficVehicleGraphicsDescriptor[] cars = Replayed("car").Select(car => car.GetComponent<SMKTrafficVehicleGraphicsDescriptor>()).ToArray();
            Assert.NotEmpty(cars);
            var block = new MaterialPropertyBlock();
            var shown = new List<string>();
            replayService.StartReplay(0f);
            for (UnityPlayer.Frame(); replayService.IsPlaying; UnityPlayer.Frame())
            {
                string state = string.Join(" ", cars.Select(car =>
                {
                    car.ChasisRenderer.GetPropertyBlock(block);
                    return block.GetFloat("_PositionDips") + " " + car.DipLight.gameObject.activeSelf;
                }).Distinct());
                if (shown.LastOrDefault() != state)
                    shown.Add(state);
            }
            Assert.Equal(new[] { "1 True", "0 False" }, shown);
        }

        /// <summary>The traffic's and the PI's replayed pieces by replay id and place.</summary>
        private static string Placed()
        {
            string[] ids = { "accident", "brokencar", "trafficpedestrian" };
            return string.Join(" ", UnityEngine.Object.FindObjectsOfType<ReplayIdentity>().Where(identity => ids.Contains(identity.ReplayId))
                .Select(identity => identity.ReplayId + string.Format("({0},{1},{2})", identity.transform.position.x, identity.transform.position.y, identity.transform.position.z)).OrderBy(placed => placed));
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
                cyclist = Make("ReplayCyclist");
                cyclist.GetComponent<ParticleSystem>().Play();
                animator = cyclist.GetComponent<Animator>();
            });

            ReplaySceneService replayService = Replay("ReplayCar", "ReplayCyclist");
            GameObject replayed = Assert.Single(Replayed("cyclist"));
            Assert.Null(Assert.Single(Replayed("testcar")).GetComponent<ReplayCyclistAnimationPlayer>());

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
            }, () => truck = Make("ReplayTruck"));

            ReplaySceneService replayService = Replay("ReplayCar", "ReplayTruck");
            GameObject replayed = Replayed("testtruck").Single(go => go.transform.Find("Beacon") != null);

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
            GameObject crash = null;
            Record(80, (index, car) =>
            {
                if (index == 0)
                    Assert.NotNull(crash.GetComponent<ReplayTrafficCrashRecorder>());
                if (index <= 20)
                    crash.transform.GetChild(1).position = new Vector3(index, 0f, 0f);
                if (index == 20)
                    UnityEngine.Object.Destroy(crash);
            }, () => crash = Make("ReplayTrafficCrash"));

            ReplaySceneService replayService = Replay("ReplayCar", "ReplayTrafficCrash");
            Transform carB = Assert.Single(Replayed("crash")).transform.GetChild(1);
            Vector3 unusedAssets = ProjectContext.Instance.Container.Resolve<ISceneryService>().SceneryData.unusedAssetsPosition;

            Assert.True(replayService.IsServiceReady);
            replayService.StartReplay(0.26f);
            for (UnityPlayer.Frame(); replayService.IsPlaying; UnityPlayer.Frame())
            {
                int index = replayService.CurrentReplayIndex;
                Vector3 expected = index < 50 ? new Vector3(20f, 0f, 0f) : unusedAssets;
                Assert.Equal(expected, carB.position);
            }
        }

        /// <summary>
        /// A vehicle's parts through the resolver: an articulated bus's door leaves (their animator
        /// switched off in the replay), bellows sections, the trainee's truck's windshield (broken,
        /// then muddy, by the PI's glass buttons as they come off the wire) and a motorbike's
        /// handlebar turning right then left, as its handler turns it, are recorded at their rates
        /// and replayed.
        /// </summary>
        [Fact]
        public void ABussDoorsBellowsAndGlassAndAMotorbikesHandlebarAreRecordedAndReplayedThroughTheResolver()
        {
            GameObject bus = null;
            GameObject motorbike = null;
            VehicleBase physics = new GameObject("Physics").AddComponent<VPVehicleController>();
            Func<int, float> steerAt = index => index < 30 ? index * 0.03f : (30 - index) * 0.03f;
            VehicleDynamics.HandlebarHandler handlebar = null;
            Record(60, (index, car) =>
            {
                bus.transform.Find("FrontDoor/Door_01").localEulerAngles = new Vector3(0f, index * 2f, 0f);
                bus.transform.Find("Model/root/Section2").localEulerAngles = new Vector3(0f, index, 0f);
                if (index == 20 || index == 40)
                    traineeScene.Resolve<INetworkMessageService>().ServerSendMessageToAll(NetMessageType.PI_EVENT,
                        new TellaDor.Services.Network.Messages.PIEventNetMessage(index == 20 ? RewiredActions.Breakdown_Break_Glass : RewiredActions.Breakdown_MudGlass));
                // The steering as the input modules write it on the vehicle's bus.
                physics.data.Set(Channel.Input, 0, (int)(steerAt(index) * VehicleDynamics.Utils.InputAxisScale));
                handlebar.Update();
            }, () =>
            {
                bus = Make("ReplayBus");
                motorbike = Make("ReplayMotorbike");
                var input = motorbike.AddComponent<VehicleDynamics.VehicleInput>();
                input.SetVehiclePhysics(physics);
                handlebar = new VehicleDynamics.HandlebarHandler(input, motorbike.GetComponent<HandlebarDescriptor>());
            });

            ReplaySceneService replayService = Replay("ReplayCar", "ReplayBus", "ReplayMotorbike");
            Transform replayedBus = Assert.Single(Replayed("bus")).transform;
            Transform replayedHandlebar = Assert.Single(Replayed("motorbike")).transform.Find("Handlebar");
            Assert.False(replayedBus.Find("FrontDoor").GetComponent<Animator>().enabled);
            Material glass = ReplayUserVehicleGlassPlayer.GlassMaterial(Assert.Single(Replayed("truck")));
            var glassStates = new List<string>();

            replayService.StartReplay(0f);
            for (UnityPlayer.Frame(); replayService.IsPlaying; UnityPlayer.Frame())
            {
                int index = replayService.CurrentReplayIndex;
                int entry = index / 2 * 2;
                Assert.True(Quaternion.Angle(Quaternion.Euler(0f, entry * 2f, 0f), replayedBus.Find("FrontDoor/Door_01").rotation) < 0.1f, "door at " + index);
                Assert.True(Quaternion.Angle(Quaternion.Euler(0f, entry, 0f), replayedBus.Find("Model/root/Section2").rotation) < 0.1f, "bellows at " + index);
                string glassState = glass.GetFloat(GlassHelper.BROKEN_GLASS_SHADER_PROPERTY) + " " + glass.GetFloat(GlassHelper.MUD_GLASS_SHADER_PROPERTY);
                if (glassStates.LastOrDefault() != glassState)
                    glassStates.Add(glassState);
                Assert.True(Quaternion.Angle(Quaternion.Euler(0f, steerAt(entry) * 30f, 0f), replayedHandlebar.localRotation) < 2f,
                    "handlebar at " + index + ": " + replayedHandlebar.localEulerAngles);
            }
            Assert.Equal(new[] { "0 0", "1 0", "1 1" }, glassStates);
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
            Collider userVehicle = null;
            Record(60, (index, car) =>
            {
                if (index == 0)
                {
                    // Spawned as the traffic spawns them, in the scene's context.
                    pedestrian = traineeScene.Resolve<ISpawnService>().Spawn(TestPrefab("ReplayPedestrian"));
                    crossing = traineeScene.Resolve<ISpawnService>().Spawn(TestPrefab("ReplayCrossing"));
                    userVehicle = new GameObject("UserVehicle") { layer = LayerMask.NameToLayer("P_UserVehicle") }.AddComponent<BoxCollider>();
                }
                pedestrian.GetComponent<TSTrafficAI>().OnUpdateAI?.Invoke(-index * 0.01f, 0f, index * 0.01f, false);
                if (index == 30)
                    crossing.SendMessage("OnCollisionEnter", new Collision { collider = userVehicle });
            });

            ReplaySceneService replayService = Replay("ReplayCar", "ReplayPedestrianAsset", "ReplayCrossing");
            Animator walk = Assert.Single(Replayed("testpedestrian")).GetComponent<Animator>();
            Animator crossingAnimation = Assert.Single(Replayed("crossing")).GetComponentInChildren<Animator>();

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
            Assert.True(BootedSimulation.Loaded);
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

            ReplaySceneService replayService = Replay("ReplayCyclist");
            UnityPlayer.Run(3);

            Assert.False(replayService.IsServiceReady);
            Assert.False(BootedSimulation.Loaded);
            Assert.Empty(Replayed("testcar"));
        }

        /// <summary>
        /// The instructor's replay of a file that is no replay: the replay plugin fails (file not
        /// found), the load goes no further and leaves no file open.
        /// </summary>
        [Fact]
        public void TheReplayPluginFailsOnAForeignFile()
        {
            replayPath = Path.Combine(Path.GetTempPath(), "replay_" + session + ".rep");
            File.WriteAllText(replayPath, "telemetry;1;2;3");

            DiContainer replayScene = InstructorsReplay(replayPath);

            Assert.Contains("[43.5]", BootTests.ShownPopup(replayScene).message.text);
            Assert.False(BootedSimulation.Loaded);
            Assert.False(replayScene.Resolve<ReplayFileManager>().IsOpen);
        }
    }
}
