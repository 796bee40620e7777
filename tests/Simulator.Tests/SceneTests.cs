using System;
using System.Collections.Generic;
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

namespace Simulator.Tests
{
    /// <summary>
    /// The simulation scene's orchestration: the orchestrator installer in the scene's
    /// context, started by OrchestratorHelper once the global services are ready.
    /// </summary>
    [Collection("Unity")]
    public class SceneTests
    {
        #region Scene orchestration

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

        /// <summary>
        /// A vehicle type the catalogue has not (the login's choice) fails the parser, the third
        /// service of the product's order: the load stops there and its error reaches the error
        /// handler's popup.
        /// </summary>
        [Fact]
        public void AFailingServiceStopsTheLoadAndItsErrorReachesTheErrorHandler()
        {
            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.Login(boot, "NO_SUCH_VEHICLE");
            DiContainer scene = BootedSimulation.Load(boot);

            Assert.Contains("[43.4]", BootTests.ShownPopup(scene).message.text);
            Assert.True(scene.Resolve<ISpawnService>().IsServiceReady);
            Assert.False(scene.Resolve<VehicleFactory.IVehicleFactoryService>().IsServiceReady);
            Assert.False(BootedSimulation.Loaded);
        }

        /// <summary>
        /// A simulation scene whose file holds the orchestrator's installer alone: the product's
        /// order goes on from its scene GUI service to the data bus's, which the scene lacks.
        /// </summary>
        [Fact]
        public void AServiceListedInTheOrderThatTheSceneLacksStopsTheLoad()
        {
            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.Login(boot);
            BootedSimulation.RegisterScenes(boot);
            SceneManager.RegisterScene("SimulationScene", () =>
            {
                var context = new GameObject("SceneContext").AddComponent<SceneContext>();
                context.Installers = new MonoInstaller[] { context.gameObject.AddComponent<OrchestratorInstaller>() };
                new GameObject("Orchestrator").AddComponent<OrchestratorHelper>();
            });
            boot.Resolve<ISceneryService>().LoadScene("Cityland");
            DiContainer scene = BootedSimulation.AwaitLoad();

            Assert.Contains("[43.4]", BootTests.ShownPopup(scene).message.text);
            Assert.True(scene.Resolve<ISceneGUIService>().IsServiceReady);
            Assert.False(BootedSimulation.Loaded);
        }

        /// <summary>
        /// The scene's bus writer, subscribed at its injection, initialises once the services are;
        /// the exercise's end reaches the services (the record service saves the replay), the
        /// scene's end the writer and the services.
        /// </summary>
        [Fact]
        public void SubscribedObjectsFollowTheFlowAndTheServicesEndWithTheExerciseAndTheScene()
        {
            DiContainer scene = BootedSimulation.Start();
            var orchestrator = scene.Resolve<IOrchestrator>();
            string session = Guid.NewGuid().ToString("N");
            scene.Resolve<IContextService>().SetVariableValue("SessionID", session);
            DataBusWriter writer = scene.Resolve<DataBusWriter>();
            Assert.True(writer.enabled);

            orchestrator.InvokeEndExercise();
            string replay = Path.Combine(scene.Resolve<IConfiguration>().GetStrValue("Configuration_TelemetryPath"), "replay_" + session + ".rep");
            Assert.True(File.Exists(replay));
            File.Delete(replay);
            orchestrator.InvokeFinalizeInScene(() => log.Add("finished"));

            Assert.False(writer.enabled);
            Assert.False(scene.Resolve<VehicleDynamics.IVehicleService>().IsServiceReady);
            Assert.False(scene.Resolve<ISceneGUIService>().IsServiceReady);
            Assert.Equal(new[] { "finished" }, log);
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

        #endregion

        #region Vehicle audio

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

        /// <summary>
        /// The trainee's simulation after the boot: the key held at the start sounds the starter
        /// in the truck's motor sounds until the engine runs (the physics' part), whose sound
        /// carries its rpm (not under idle) and the gear's ratio; the reverse gear beeps once; the
        /// engine's stop ends them. The horn sounds while held. The wheels roll while one is
        /// grounded (an unknown ground keeps the surface) and stop in the air.
        /// </summary>
        [Fact]
        public void TheTrucksMotorHornAndWheelSoundsFollowItsEngineControlsAndGround()
        {
            DiContainer scene = BootedSimulation.Start();
            var truck = (TellaDor.Vehicles.BaseUserVehicle)scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle;
            VehiclePhysics.VehicleBase physics = truck.Dynamics.VehicleBase;
            GameObject motor = truck.GetComponentInChildren<MotorAudio>(true).gameObject;
            GameObject cabin = truck.GetComponentInChildren<CabinAudio>(true).gameObject;
            GameObject wheels = truck.GetComponentInChildren<WheelAudio>(true).gameObject;
            float idle = truck.Dynamics.GetInteriorComponent<VehicleDynamics.IEngine>().IdleRpm;
            try
            {
                BabelInput.SetButtonValue(BabelSignal.Key1, 1f);
                BabelInput.SetButtonValue(BabelSignal.Key2, 1f);
                UnityPlayer.Run(3);
                Assert.Contains("Encendido_In", Playing(motor));
                physics.data.Set(VehiclePhysics.Channel.Vehicle, 3, 1);
                physics.data.Set(VehiclePhysics.Channel.Vehicle, 1, 100000);
                BabelInput.SetButtonValue(BabelSignal.Key2, 0f);
                BabelInput.SetButtonValue(BabelSignal.Gear, -1f);
                UnityPlayer.Run(3);
                Assert.DoesNotContain("Encendido_In", Playing(motor));
                Assert.Contains("Motor_On", Playing(motor));
                Assert.Single(Playing(motor).Where(n => n == "Reverse_On"));
                Assert.Equal(idle, AkSoundEngine.GetRTPCValue(AkSoundEngine.GetIDFromString("Rpm"), motor));
                Assert.True(scene.Resolve<IVehicleAudioService>().GetMotorMixer().GetFloat(MotorAudioManager.TRANSMISSION_RATIO, out float ratio));
                physics.data.Set(VehiclePhysics.Channel.Vehicle, 3, 0);
                UnityPlayer.Run(2);
                Assert.DoesNotContain("Motor_On", Playing(motor));
                Assert.Contains("Motor_Off", Playing(motor));
                Assert.Contains("Reverse_Off", Playing(motor));
            }
            finally
            {
                BabelInput.SetButtonValue(BabelSignal.Key1, 0f);
                BabelInput.SetButtonValue(BabelSignal.Gear, 0f);
            }

            // The on-screen horn button, held for one update.
            OnGUIControllerForRewired.Instance.SetAction(VehicleSystemsTests.Action(RewiredActions.Vehicle_Horn), true);
            UnityPlayer.Frame();
            Assert.Contains("Horn_On", Playing(cabin));
            UnityPlayer.Frame();
            Assert.Equal("Horn_Off", Playing(cabin).Last());

            VehiclePhysics.VehicleBase.WheelState[] states = truck.Dynamics.Wheels.WheelStates();
            uint group = AkSoundEngine.GetIDFromString(WheelAudioManager.ROLLING_GROUP);
            uint surface = AkSoundEngine.GetSwitch(group, wheels);
            states[0].grounded = true;
            states[0].groundMaterial = new VehiclePhysics.GroundMaterial { physicMaterial = new PhysicMaterial() };
            UnityPlayer.Frame();
            Assert.Contains("Movement_On", Playing(wheels));
            Assert.Equal(surface, AkSoundEngine.GetSwitch(group, wheels));
            foreach (VehiclePhysics.VehicleBase.WheelState state in states)
                state.grounded = false;
            UnityPlayer.Frame();
            Assert.DoesNotContain("Movement_On", Playing(wheels));
        }

        #endregion

        #region Asset bundles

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
        /// Of the running product (ES, es, ST), a variant's country, language or product must be
        /// the configured one or "xx": another country's or another product's variant is rejected.
        /// </summary>
        [Fact]
        public void TheLocalisationRejectsAnotherCountrysOrAnotherProductsVariant()
        {
            var localizator = new BundleLocalizator(ProjectServices.Make().Resolve<IConfiguration>(), null);
            string[] names = { "ui.xx_es_mq", "ui.xx_es_st" };

            Assert.False(localizator.ApproveVariant("fr_xx_xx", "ui.fr_xx_xx", names));
            Assert.False(localizator.ApproveVariant("xx_es_mq", "ui.xx_es_mq", names));
            Assert.True(localizator.ApproveVariant("xx_es_st", "ui.xx_es_st", names));
        }

        /// <summary>
        /// The most specific variant of each bundle is kept ("xx" counts as unspecified): a language
        /// variant over a bare bundle, more specified parts over fewer (a later language-only one
        /// too); between equals the first.
        /// </summary>
        [Fact]
        public void TheBundleManagerKeepsEachBundlesMostSpecificVariant()
        {
            string[] best = BundleManager.GetBestBundleVariantPaths(new[]
            {
                "root/ui", "root/ui.xx_xx_es", "root/map.pc_xx_xx", "root/map.pc_hd_xx", "root/map.pc_sd_xx", "root/map.xx_xx_es", "root/cityland"
            });

            Assert.Equal(new[] { "root/ui.xx_xx_es", "root/map.pc_hd_xx", "root/cityland" }, best);
        }

        #endregion
    }
}
