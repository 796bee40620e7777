using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using TellaDor.Services.AssetBundleSystem;
using System.Linq;
using TellaDor.Services.Audio;
using TellaDor.Services.Orchestrator;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using TellaDor.Services.Network.Messages;
using Xunit;
using Zenject;
using static Simulator.Tests.GuiServiceTests;

namespace Simulator.Tests
{
    /// <summary>
    /// The simulation scene's orchestration (J7): the orchestrator installer in the scene's
    /// context, started by OrchestratorHelper once the global services are ready.
    /// </summary>
    [Collection("Unity")]
    public class SceneTests
    {
        #region Scene orchestration (J7)

        /// <summary>Binds what the start and the other parts of the scene provide.</summary>
        public class StartInstaller : MonoInstaller
        {
            public Action<DiContainer> bind;

            public override void InstallBindings()
            {
                bind(Container);
            }
        }

        private readonly List<string> log = new List<string>();
        private readonly ExerciseConfiguration exercise = new ExerciseConfiguration { Id = "E-1" };
        private DiContainer container;

        /// <summary>
        /// A scene service that writes down its initialisation (with the exercise it got), its end
        /// of exercise and of scene; it is ready at once unless it fails.
        /// </summary>
        private ISceneService Service<T>(string name, bool fails = false) where T : class, ISceneService
        {
            ServiceReady ready = null;
            ServiceInitializationFailed failed = null;
            T service = null;
            service = Fake<T>.With(
                ("get_ServiceName", a => name),
                ("add_OnServiceReady", a => { ready += (ServiceReady)a[0]; return null; }),
                ("remove_OnServiceReady", a => { ready -= (ServiceReady)a[0]; return null; }),
                ("add_OnServiceFailed", a => { failed += (ServiceInitializationFailed)a[0]; return null; }),
                ("remove_OnServiceFailed", a => { failed -= (ServiceInitializationFailed)a[0]; return null; }),
                ("InitializeInScene", a =>
                {
                    log.Add(name + (a[0] == (object)exercise ? "(E-1)" : "(?)"));
                    if (fails)
                        failed(service, 19, 7, "broken");
                    else
                        ready(service);
                    return null;
                }),
                ("OnExerciseEndInScene", a => { log.Add("end " + name); return null; }),
                ("FinalizeInScene", a => { log.Add("finalize " + name); return null; }));
            return service;
        }

        /// <summary>
        /// Loads a scene with the orchestrator installer, the product's scene order given, the scene
        /// services given and the context's exercise, and starts its orchestrator.
        /// </summary>
        private void LoadScene(Mode mode, List<Type> order, params ISceneService[] services)
        {
            UnityPlayer.Reset();
            Application.dataPath = DataPath();
            IProductModel product = Fake<IProductModel>.With(("get_SceneInitializationOrder", a => order));
            IConfiguration configuration = Fake<IConfiguration>.With(("get_ProductModel", a => product));
            SceneManager.RegisterScene("SimulationScene", () =>
            {
                var contextObject = new GameObject("SceneContext");
                var context = contextObject.AddComponent<SceneContext>();
                var start = contextObject.AddComponent<StartInstaller>();
                start.bind = c =>
                {
                    c.Bind<IConfiguration>().FromInstance(configuration);
                    c.Bind<ISimulatorModes>().FromInstance(new SimulatorModes { Mode = mode });
                    c.Bind<IErrorHandler>().FromInstance(Fake<IErrorHandler>.With(
                        ("RaiseError", a => { log.Add("error " + a[0] + "_" + a[1]); return null; })));
                    c.Bind<IGUIService>().FromInstance(Fake<IGUIService>.With(
                        ("SubscribeSceneGUI", a => { log.Add("scene GUI"); return null; })));
                    c.Bind<IContextService>().FromInstance(Fake<IContextService>.With(
                        ("get_CurrentExerciseConfiguration", a => exercise)));
                    c.Bind<TellaDor.ProductFsmFactory>().AsSingle();
                    c.DeclareSignal<ExitGUIControlSignal>();
                    foreach (ISceneService service in services)
                        c.Bind<ISceneService>().FromInstance(service);
                };
                context.Installers = new MonoInstaller[] { start, contextObject.AddComponent<OrchestratorInstaller>() };
                new GameObject("Subscriber").AddComponent<SceneSubscriber>().log = log;
            });
            SceneManager.LoadScene("SimulationScene");
            UnityPlayer.Frame();
            container = UnityEngine.Object.FindObjectOfType<SceneContext>().Container;
            container.Resolve<IOrchestrator>().Init();
            UnityPlayer.Run(20);
        }

        [Fact]
        public void AFailingServiceStopsTheLoadAndItsErrorReachesTheErrorHandler()
        {
            LoadScene(Mode.Simulation, new List<Type> { typeof(ISpawnPointService), typeof(IFrameRateService), typeof(ISceneGUIService) },
                Service<IFrameRateService>("frame rate", fails: true), Service<ISpawnPointService>("spawn points"));

            Assert.Equal(new[] { "spawn points(E-1)", "frame rate(E-1)", "error 43_4" }, log);
        }

        [Fact]
        public void AServiceListedInTheOrderThatTheSceneLacksStopsTheLoad()
        {
            LoadScene(Mode.Simulation, new List<Type> { typeof(ISpawnPointService), typeof(IFrameRateService) },
                Service<ISpawnPointService>("spawn points"));

            Assert.Equal(new[] { "spawn points(E-1)", "error 43_4" }, log);
        }

        /// <summary>
        /// A scene object subscribed at its injection initialises once the services are, one
        /// subscribing after the load at once; the exercise's end and the scene's end reach them and
        /// the services (the scene's end in the reverse order of the start).
        /// </summary>
        [Fact]
        public void SubscribedObjectsFollowTheFlowAndTheServicesEndInReverseOrder()
        {
            LoadScene(Mode.Simulation, new List<Type> { typeof(ISpawnPointService), typeof(IFrameRateService) },
                Service<IFrameRateService>("frame rate"), Service<ISpawnPointService>("spawn points"));
            Assert.Equal(new[] { "spawn points(E-1)", "frame rate(E-1)", "initialize Subscriber" }, log);
            log.Clear();
            IOrchestrator orchestrator = container.Resolve<IOrchestrator>();
            var late = new GameObject("Late").AddComponent<SceneSubscriber>();
            late.log = log;
            late.SubscribeToFlow(orchestrator);

            orchestrator.InvokeEndExercise();
            orchestrator.InvokeFinalizeInScene(() => log.Add("finished"));

            Assert.Equal(new[] { "initialize Late", "end of exercise Subscriber", "end of exercise Late",
                "end spawn points", "end frame rate", "finalize Subscriber", "finalize Late",
                "finalize frame rate", "finalize spawn points", "finished" }, log);
            Assert.False(orchestrator.OrchestratorReady);
        }

        /// <summary>
        /// The login FSM's own actions put the login's free practice into the context; after the
        /// boot, OrchestratorHelper's run of the global services completes (all ready already) and
        /// the scene's orchestrator takes that exercise and starts the product's scene order.
        /// </summary>
        [Fact]
        public void AfterTheBootAndTheLoginTheSimulationScenesOrchestratorStartsTheProductsSceneServices()
        {
            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.Login(boot);
            DiContainer scene = BootedSimulation.Load(boot);

            Assert.Equal("FREE_TRUCK", ((ExerciseTemplate)scene.Resolve<IContextService>().CurrentExerciseConfiguration.ExerciseTemplate).Id);
            Assert.Equal(Mode.Simulation, scene.Resolve<ISimulatorModes>().Mode);
            var order = new[] { typeof(IDataBusService), typeof(ISpawnService), typeof(VehicleFactory.IVehicleConfigurationParserService), typeof(VehicleFactory.IVehicleFactoryService),
                typeof(VehicleDynamics.IVehicleService), typeof(ISpawnPointService), typeof(VehicleFactory.ITrafficVehicleFactoryService), typeof(ITrafficService) };
            Assert.Equal(order.Select(t => t.Name), order.Where(t => ((IService)scene.Resolve(t)).IsServiceReady).Select(t => t.Name));
            Assert.NotNull(scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle);
            Assert.True(BootedSimulation.Loaded);
        }

        [Fact]
        public void WithoutALoginTheSimulationScenesExercisePluginFails()
        {
            DiContainer scene = BootedSimulation.Load(BootedSimulation.Boot());

            Assert.Contains("[43.2]", BootTests.ShownPopup(scene).message.text);
        }

        /// <summary>
        /// The scenery service loads a scenery's scene (from the project, without a bundle service)
        /// and takes its scenery data; the scenery's LoadSimScene adds the simulation scene, which
        /// has none and leaves it.
        /// </summary>
        [Fact]
        public void TheSceneryServiceLoadsASceneryAndTakesItsData()
        {
            UnityPlayer.Reset();
            SceneryData data = null;
            SceneManager.RegisterScene("Cityland", () =>
            {
                data = new GameObject("Scenery").AddComponent<SceneryData>();
                new GameObject("LoadSimScene").AddComponent<LoadSimScene>();
            });
            GameObject orchestrator = null;
            SceneManager.RegisterScene("SimulationScene", () => orchestrator = new GameObject("Orchestrator"));
            ISceneryService scenery = new DiContainer().Instantiate<SceneryService>();
            var loaded = new List<string>();
            scenery.OnSceneryLoaded += name => loaded.Add(name);
            scenery.GlobalInitialization();

            scenery.LoadScene("Cityland");
            UnityPlayer.Run(3);

            Assert.NotNull(orchestrator);
            Assert.Equal(2, SceneManager.sceneCount);
            Assert.Equal(DistantLights.LoadFromSource.Project, scenery.LoadSceneFrom);
            Assert.NotNull(data);
            Assert.Same(data, scenery.SceneryData);
            Assert.Equal(new[] { "Cityland" }, loaded);
            Assert.True(scenery.IsServiceReady);
        }

        /// <summary>
        /// The simulation begins (for the instructor's camera stream and telemetry panels) when the
        /// scene's load completes, and is over when the scene goes, which ends the scene's
        /// services: after a second load the instructor's vehicle info is answered by the new
        /// scene's vehicle service alone.
        /// </summary>
        [Fact]
        public void TheSimulationBeginsWhenTheSceneHasLoadedAndEndsWhenTheSceneGoes()
        {
            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.Login(boot);
            var orchestrator = boot.Resolve<GlobalOrchestratorFromList>();
            orchestrator.OnGoToSimulationEvent += () => log.Add("go to simulation");
            orchestrator.OnBackFromSimulationEvent += () => log.Add("back from simulation");
            BootedSimulation.Load(boot);

            Assert.Equal(new[] { "go to simulation" }, log);

            DiContainer scene = BootedSimulation.Load(boot);
            Assert.Equal(new[] { "go to simulation", "back from simulation", "go to simulation" }, log);
            // The instructor's station joins the trainee's host and sends its vehicle's info.
            var instructor = new NetworkClient();
            var answers = new List<MotorVehicleInitNetMessage>();
            instructor.RegisterHandler((short)NetMessageType.VEHICLE_INFO, message => answers.Add(message.ReadMessage<MotorVehicleInitNetMessage>()));
            instructor.Connect("127.0.0.1", NetworkServer.listenPort);
            RunUntil(() => instructor.isConnected);
            instructor.Send((short)NetMessageType.VEHICLE_INFO, new MotorVehicleInitNetMessage(new NetworkInstanceId(999), VehicleDatabase.MenuKey.Urban_Bus));
            RunUntil(() => answers.Count > 0);
            var truck = scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle;
            Assert.Equal(truck.GetComponentInVehicle<NetworkIdentity>().netId, Assert.Single(answers).InstanceId);

            SceneManager.RegisterScene("Menu", () => { });
            SceneManager.LoadScene("Menu");
            UnityPlayer.Run(2);

            Assert.Equal("back from simulation", log.Last());
        }

        /// <summary>Frames run (the network's threads given time) until the condition holds, at most about a second.</summary>
        private static void RunUntil(Func<bool> condition)
        {
            for (int frame = 0; frame < 200 && !condition(); frame++)
            {
                UnityPlayer.Frame();
                System.Threading.Thread.Sleep(5);
            }
        }

        /// <summary>A scene object in the flow, like the scene's network and debug objects.</summary>
        public class SceneSubscriber : MonoBehaviour, IInitializeInScene, IFinalizeInScene, IFinalizeInExercise
        {
            public List<string> log;

            [Inject]
            private void Inject(IOrchestrator orchestrator)
            {
                SubscribeToFlow(orchestrator);
            }

            public void SubscribeToFlow(IOrchestrator orchestrator)
            {
                orchestrator.SubscribeInitializeInScene(this);
                orchestrator.SubscribeFinalizeInScene(this);
                orchestrator.SubscribeFinalizeInExercise(this);
            }

            public void InitializeInScene() => log.Add("initialize " + name);
            public void FinalizeInScene() => log.Add("finalize " + name);
            public void FinalizeInExercise() => log.Add("end of exercise " + name);
        }

        #endregion

        #region Vehicle audio (J21)

        /// <summary>
        /// The vehicle audio service's part around a manager: the vehicle's sounds piece with its
        /// descriptor, the audio piece the service loaded released into it, whose controller
        /// registers with the service, which hands it to the manager; the sound engine through the
        /// global audio service.
        /// </summary>
        private GameObject ReleaseAudioPiece<TDescriptor, TController>(Action<TController> setController)
            where TDescriptor : AudioDescriptor where TController : MonoBehaviour
        {
            UnityPlayer.Reset();
            var descriptors = new List<AudioDescriptor>();
            var container = new DiContainer();
            container.Bind<TellaDor.Configuration.IConfiguration>().FromInstance(Fake<TellaDor.Configuration.IConfiguration>.With());
            container.Bind<IGlobalAudioService>().To<GlobalAudioService>().FromNewComponentOnNewGameObject().AsSingle();
            container.Bind<IVehicleAudioService>().FromInstance(Fake<IVehicleAudioService>.With(
                ("AddAudioDescriptor", a => { descriptors.Add((AudioDescriptor)a[0]); return null; }),
                ("SetMotorAudio", a => { setController((TController)a[0]); return null; }),
                ("SetCabinAudio", a => { setController((TController)a[0]); return null; }),
                ("SetWheelAudio", a => { setController((TController)a[0]); return null; })));
            var sounds = new GameObject("Sounds");
            sounds.AddComponent<TDescriptor>();
            container.InjectGameObject(sounds);
            var prefab = new GameObject("AudioPiece");
            prefab.SetActive(false);
            prefab.AddComponent<TController>();

            Assert.Single(descriptors);
            descriptors[0].ReleaseAudio(prefab);
            return sounds.transform.GetChild(0).gameObject;
        }

        private static List<string> Playing(GameObject go)
        {
            return AkSoundEngine.Playing.Values.Where(p => p.GameObject == go).Select(p => Name(p.EventId)).ToList();
        }

        private static readonly string[] EventNames = { "Motor_On", "Motor_Off", "Motor_Stop", "Encendido_In", "Encendido_On", "Reverse_On",
            "Reverse_Off", "Indicadores_On", "Indicadores_Off", "Horn_On", "Horn_Off", "Movement_On", "Movement_Off" };

        private static string Name(uint id)
        {
            return EventNames.FirstOrDefault(n => AkSoundEngine.GetIDFromString(n) == id) ?? id.ToString();
        }

        /// <summary>
        /// The trainee's simulation after the boot: the vehicle audio service, in the product's order after
        /// the environment and the ground, puts the bundles' audio pieces in the truck's sounds;
        /// once the scene has loaded, the cabin's indicator switch sounds the indicator once, in
        /// the truck's cabin sounds, until the scene goes, which stops the sounds.
        /// </summary>
        [Fact]
        public void OnceTheSceneHasLoadedItsAudioManagersSoundUntilTheSceneEnds()
        {
            DiContainer scene = BootedSimulation.Start();
            var truck = (TellaDor.Vehicles.BaseUserVehicle)scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle;
            Assert.True(scene.Resolve<IVehicleAudioService>().IsServiceReady);
            Assert.NotNull(truck.GetComponentInChildren<MotorAudio>(true));
            CabinAudio cabin = truck.GetComponentInChildren<CabinAudio>(true);

            BabelInput.SetButtonValue(BabelSignal.LeftBlinker, 1f);
            UnityPlayer.Run(2);
            BabelInput.SetButtonValue(BabelSignal.LeftBlinker, 0f);
            Assert.Equal(new[] { cabin.gameObject }, AkSoundEngine.Playing.Values.Where(p => Name(p.EventId) == "Indicadores_On").Select(p => p.GameObject));

            SceneManager.RegisterScene("Menu", () => { });
            SceneManager.LoadScene("Menu");
            UnityPlayer.Run(2);
            Assert.DoesNotContain(AkSoundEngine.Playing.Values, p => Name(p.EventId) == "Indicadores_On");
        }

        /// <summary>
        /// The trainee's simulation after the boot: the vehicle audio service (of its prefab, with
        /// its mixers) sets their levels as the listening position follows the camera (the outside
        /// heard from the external camera, the inside from the driving one) and as the truck's
        /// speed changes.
        /// </summary>
        [Fact]
        public void TheVehicleAudiosMixersFollowTheCameraAndTheTrucksSpeed()
        {
            DiContainer scene = BootedSimulation.Start();
            var truck = (TellaDor.Vehicles.BaseUserVehicle)scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle;
            var audio = scene.Resolve<IVehicleAudioService>();

            OnGUIControllerForRewired.Instance.SetAction(VehicleSystemsTests.Action(RewiredActions.Camera_External), true);
            truck.Dynamics.VehicleBase.speed = 10f;
            UnityPlayer.Run(2);
            Assert.Equal(new[] { VehicleAudioManager.MUTED, 0f }, Levels(audio.GetMotorMixer(), VehicleAudioManager.INTERIOR_VOLUME, VehicleAudioManager.EXTERIOR_VOLUME));
            Assert.Equal(new[] { 36f }, Levels(audio.GetCabinMixer(), VehicleAudioManager.SPEED_VOLUME));
            Assert.True(Levels(audio.GetWheelsMixer(), VehicleAudioManager.SPEED_VOLUME)[0] > VehicleAudioManager.MUTED);
            OnGUIControllerForRewired.Instance.SetAction(VehicleSystemsTests.Action(RewiredActions.Camera_Driving), true);
            UnityPlayer.Run(2);
            Assert.Equal(new[] { 0f, VehicleAudioManager.MUTED }, Levels(audio.GetWheelsMixer(), VehicleAudioManager.INTERIOR_VOLUME, VehicleAudioManager.EXTERIOR_VOLUME));
        }

        /// <summary>The levels of a mixer's parameters (an unset one fails).</summary>
        private static float[] Levels(UnityEngine.Audio.AudioMixer mixer, params string[] parameters)
        {
            return parameters.Select(parameter => mixer.GetFloat(parameter, out float level) ? level : throw new Xunit.Sdk.XunitException(parameter + " not set")).ToArray();
        }

        [Fact]
        public void TheMotorsRunningSoundIsPostedWithTheRpmGameParameterOnItsAudioPiece()
        {
            var mixer = new UnityEngine.Audio.AudioMixer();
            var motor = new MotorAudioManager(mixer, 600f, 2500f, 16, false, null);
            GameObject piece = ReleaseAudioPiece<MotorAudioDescriptor, MotorAudio>(motor.SetAudioController);

            motor.LaunchMotorIngnition();
            motor.ControlTransmissionSoundRatio(1800f, 4);

            Assert.Contains("Motor_On", Playing(piece));
            Assert.Equal(1800f, AkSoundEngine.GetRTPCValue(AkSoundEngine.GetIDFromString("Rpm"), piece));
            float ratio;
            Assert.True(mixer.GetFloat(MotorAudioManager.TRANSMISSION_RATIO, out ratio));
            Assert.Equal(0.25f, ratio);
        }

        /// <summary>
        /// The starter sounds while the key is held and stops once the engine runs; the rpm stays
        /// within idle and maximum; the engine's sound stops at the shutdown; the reverse beep
        /// starts and ends once for each change.
        /// </summary>
        [Fact]
        public void TheMotorsStarterRunningAndReverseSoundsFollowTheEngine()
        {
            var motor = new MotorAudioManager(new UnityEngine.Audio.AudioMixer(), 600f, 2500f, 7, true, null);
            GameObject piece = ReleaseAudioPiece<MotorAudioDescriptor, MotorAudio>(motor.SetAudioController);
            var runner = new GameObject("Runner").AddComponent<SceneSubscriber>();

            runner.StartCoroutine(motor.startIgnitionLoop());
            UnityPlayer.Frame();
            Assert.Equal(new[] { "Encendido_In" }, Playing(piece));
            motor.overlooped = true;
            motor.LaunchMotorIngnition();
            UnityPlayer.Frame();
            Assert.DoesNotContain("Encendido_In", Playing(piece));

            motor.ControlTransmissionSoundRatio(100f, 1);
            Assert.Equal(600f, AkSoundEngine.GetRTPCValue(AkSoundEngine.GetIDFromString("Rpm"), piece));

            motor.ActivateBackWardsBeep();
            motor.ActivateBackWardsBeep();
            Assert.Single(Playing(piece).Where(n => n == "Reverse_On"));

            motor.LaunchMotorShutDown();
            motor.TurnEngine(false);
            motor.DeactivateBackWardsBeep();
            List<string> playing = Playing(piece);
            Assert.DoesNotContain("Motor_On", playing);
            Assert.Contains("Motor_Off", playing);
            Assert.Contains("Motor_Stop", playing);
            Assert.Contains("Reverse_Off", playing);
        }

        /// <summary>
        /// One indicator sound while any signal is on; the horn sounds while held.
        /// </summary>
        [Fact]
        public void TheCabinsIndicatorAndHornSoundsStartOnceAndStopWithTheirClosingEvents()
        {
            var cabin = new CabinAudioManager(null, null);
            GameObject piece = ReleaseAudioPiece<CabinAudioDescriptor, CabinAudio>(cabin.SetAudioController);

            cabin.ActiveSignal(true);
            cabin.ActiveSignal(true);
            cabin.PlayHorn();
            Assert.Equal(new[] { "Indicadores_On", "Horn_On" }, Playing(piece));

            cabin.ActiveSignal(false);
            cabin.StopHorn();
            Assert.Equal(new[] { "Indicadores_Off", "Horn_Off" }, Playing(piece));
        }

        /// <summary>
        /// The rolling switch follows the ground under the first grounded wheel, in the order of
        /// the scene's ground materials; an unknown ground keeps it; in the air the rolling stops.
        /// </summary>
        [Fact]
        public void TheWheelsRollingSurfaceFollowsTheGroundUnderTheWheels()
        {
            var wheels = new WheelAudioManager(null, null, 100f);
            GameObject piece = ReleaseAudioPiece<WheelAudioDescriptor, WheelAudio>(wheels.SetAudioController);
            var asphalt = new PhysicMaterial();
            var grass = new PhysicMaterial();
            wheels.setPhysicMaterials(new[] { asphalt, grass });
            uint group = AkSoundEngine.GetIDFromString(WheelAudioManager.ROLLING_GROUP);

            wheels.PlayGroundSound(new[] { Wheel(null, false), Wheel(grass, true) });
            Assert.Equal(new[] { "Movement_On" }, Playing(piece));
            Assert.Equal(AkSoundEngine.GetIDFromString("Rodadura_Hierba"), AkSoundEngine.GetSwitch(group, piece));

            wheels.PlayGroundSound(new[] { Wheel(new PhysicMaterial(), true) });
            Assert.Equal(AkSoundEngine.GetIDFromString("Rodadura_Hierba"), AkSoundEngine.GetSwitch(group, piece));

            wheels.PlayGroundSound(new[] { Wheel(asphalt, false) });
            Assert.Empty(Playing(piece));
        }

        private static VehiclePhysics.VehicleBase.WheelState Wheel(PhysicMaterial material, bool grounded)
        {
            return new VehiclePhysics.VehicleBase.WheelState
            {
                grounded = grounded,
                groundMaterial = new VehiclePhysics.GroundMaterial { physicMaterial = material }
            };
        }

        #endregion

        #region Asset bundles (J22)

        private IEnumerator Run(IEnumerator routine)
        {
            var runner = new GameObject("Runner").AddComponent<SceneSubscriber>();
            bool done = false;
            runner.StartCoroutine(Then(routine, () => done = true));
            for (int i = 0; i < 10 && !done; i++)
                UnityPlayer.Frame();
            Assert.True(done);
            return routine;
        }

        private static IEnumerator Then(IEnumerator routine, Action after)
        {
            yield return routine;
            after();
        }

        /// <summary>
        /// Behind its installation check the project's bundle service (the global services before it
        /// started, the network among them, to which it hands the networked pieces) serves the data's manifest: its version,
        /// each bundle's best variant that the localisation of the running product (ES, es, ST)
        /// approves (the Spanish sounds, listed first of two equal variants), an asset by its name
        /// from its bundle, and the scenery's scene from its bundle once that is loaded.
        /// </summary>
        [Fact]
        public void BehindItsCheckTheBundleServiceServesTheAssetsAndScenesOfTheBundlesTheLocalisationApproves()
        {
            BundleFromAssetBundleService bundles = BundleCheck.BeginBehind(ProjectServices.StartUpTo(typeof(INetworkService)));
            BundleManager manager = bundles.GetComponentInChildren<BundleManager>();
            UnityEngine.Object sounds = null;
            bool sceneBundleLoaded = false;

            bundles.LoadAsset("CabinAudio", "prefab", asset => sounds = asset);
            bundles.LoadSceneBundle("Cityland", () => sceneBundleLoaded = true);
            for (int i = 0; i < 10 && !(sounds != null && sceneBundleLoaded); i++)
                UnityPlayer.Frame();

            Assert.Equal("20261213.1-ES_es", bundles.ReadManifestVersions()["bundles"]);
            Assert.Equal(new[] { "vehiclesounds", "vehicles", "traffic", "mining", "cityland", "dirttrack" }, manager.bundlesDict.Keys);
            Assert.Equal("xx_es_xx", manager.bundlesDict["vehiclesounds"].variant);
            Assert.NotNull(((GameObject)sounds).GetComponent<CabinAudio>());
            Assert.True(sceneBundleLoaded);
            Assert.Equal(new[] { "vehiclesounds.xx_es_xx" }, manager.Manifest[0].bundleDependencies["cityland"]);
        }

        /// <summary>
        /// A variant's country, language or product must be the configured one or "xx"; a variant
        /// for another product gives way when the bundle has one for the running product.
        /// </summary>
        [Fact]
        public void TheLocalisationRejectsAnotherCountryOrAProductsVariantWhenTheRunningProductHasItsOwn()
        {
            IConfiguration configuration = Fake<IConfiguration>.With(("get_Country", a => "ES"), ("get_Language", a => "es"),
                ("GetStrValue", a => "ST"), ("GetStrDomain", a => new[] { "MQ" }));
            var localizator = new BundleLocalizator(configuration, null);
            string[] names = { "ui.xx_es_mq", "ui.xx_es_st", "map.xx_es_mq" };

            Assert.False(localizator.ApproveVariant("fr_xx_xx", "ui.fr_xx_xx", names));
            Assert.False(localizator.ApproveVariant("xx_es_mq", "ui.xx_es_mq", names));
            Assert.True(localizator.ApproveVariant("xx_es_st", "ui.xx_es_st", names));
            Assert.True(localizator.ApproveVariant("xx_es_mq", "map.xx_es_mq", names));
        }

        /// <summary>
        /// The most specific variant of each bundle is kept ("xx" counts as unspecified): a language
        /// variant over a bare bundle, more specified parts over fewer; between equals the first.
        /// </summary>
        [Fact]
        public void TheBundleManagerKeepsEachBundlesMostSpecificVariant()
        {
            string[] best = BundleManager.GetBestBundleVariantPaths(new[]
            {
                "root/ui", "root/ui.xx_xx_es", "root/map.pc_xx_xx", "root/map.pc_hd_xx", "root/map.pc_sd_xx", "root/cityland"
            });

            Assert.Equal(new[] { "root/ui.xx_xx_es", "root/map.pc_hd_xx", "root/cityland" }, best);
        }

        #endregion
    }
}
