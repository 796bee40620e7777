using System;
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.Services.AWSCamera;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.VR;
using TellaDor.SimulatorModes;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;
using static Simulator.Tests.GuiServiceTests;

namespace Simulator.Tests
{
    /// <summary>
    /// The environment and the cameras: weather modifiers, the camera service and the rear-view
    /// mirrors' frame-rate throttling.
    /// </summary>
    [Collection("Unity")]
    public class EnvironmentCameraTests
    {
        #region Simulation scene

        /// <summary>
        /// What the rest of the program hands the environment and the cameras: the product's
        /// configuration and screens, the session's exercise parameters, a user vehicle (its model
        /// with the camera pivots) that is ready at once, the scenery without camera settings of its
        /// own, and the services of other areas that stay silent.
        /// </summary>
        private class SceneBindings : MonoInstaller
        {
            public Dictionary<string, string> exerciseParameters = new Dictionary<string, string>();
            public GameObject vehicle;
            public bool instructor;
            public List<(NetMessageType type, BaseNetMessage message)> sentToServer = new List<(NetMessageType, BaseNetMessage)>();
            public Dictionary<NetMessageType, NetMessageDelegate<BaseNetMessage>> clientHandlers = new Dictionary<NetMessageType, NetMessageDelegate<BaseNetMessage>>();
            private readonly Dictionary<NetworkMessageID, NetMessageType> handlerTypes = new Dictionary<NetworkMessageID, NetMessageType>();
            public List<IInitializeInScene> sceneFlow = new List<IInitializeInScene>();
            public Dictionary<int, Action<InputEventData>> buttons = new Dictionary<int, Action<InputEventData>>();
            public List<NetError> errorsSent = new List<NetError>();

            public override void InstallBindings()
            {
                Container.Bind<ServiceHelper>().AsSingle();
                Container.Bind<IConfiguration>().FromInstance(new ConfigurationFromFile("ST"));
                Container.Bind<IGlobalVRService>().FromInstance(Fake<IGlobalVRService>.With());
                Container.Bind<IGlobalCameraService>().To<GlobalCameraService>().AsSingle();
                Container.Bind<IContextService>().FromInstance(Fake<IContextService>.With(("get_CurrentExerciseParameteres", a => exerciseParameters)));
                IUserVehicle userVehicle = Fake<IUserVehicle>.With(("get_Model3D", a => vehicle),
                    ("AddChild", a => { ((Transform)a[0]).SetParent(vehicle.transform, false); return null; }));
                Container.Bind<IVehicleService>().FromInstance(Fake<IVehicleService>.With(
                    ("SubscribeVehicleReady", a => { ((Action)a[0])(); return null; }),
                    ("get_MainVehicle", a => userVehicle)));
                Container.Bind<IInputService>().FromInstance(Fake<IInputService>.With(
                    ("SubscribeButtonPressed", a => { buttons[(int)a[1]] = (Action<InputEventData>)a[0]; return null; })));
                Container.Bind<IOrchestrator>().FromInstance(Fake<IOrchestrator>.With(
                    ("SubscribeInitializeInScene", a => { sceneFlow.Add((IInitializeInScene)a[0]); return null; })));
                BundleCheck.Bind(Container);
                Container.Bind<INetworkService>().FromInstance(Fake<INetworkService>.With());
                Container.Bind<INetworkMessageService>().FromInstance(Fake<INetworkMessageService>.With(
                    ("ClientSendMessageToServer", a => { sentToServer.Add(((NetMessageType)a[0], (BaseNetMessage)a[1])); return null; }),
                    ("RegisterClientMessageHandler", a =>
                    {
                        clientHandlers[(NetMessageType)a[0]] = (NetMessageDelegate<BaseNetMessage>)a[1];
                        NetworkMessageID id = NetworkMessageID.Create();
                        handlerTypes[id] = (NetMessageType)a[0];
                        return id;
                    }),
                    ("UnRegisterClientMessageHandler", a => { clientHandlers.Remove(handlerTypes[(NetworkMessageID)a[0]]); return null; }),
                    ("ClientSendErrorMessage", a => { errorsSent.Add((NetError)a[0]); return null; })));
                SceneryData sceneryData = new GameObject("Scenery").AddComponent<SceneryData>();
                Container.Bind<ISceneryService>().FromInstance(Fake<ISceneryService>.With(("get_SceneryData", a => sceneryData)));
                Container.Bind<ISimulatorModes>().FromInstance(Fake<ISimulatorModes>.With(("IsInstructorMode", a => instructor)));
                Container.Bind<ICoroutineService>().FromInstance(Fake<ICoroutineService>.With());
                Container.Bind<IDataBusService>().FromInstance(Fake<IDataBusService>.With());
            }
        }

        private SceneBindings bindings;

        /// <summary>
        /// A truck model 100 m along x with two external camera pivots, left and right of it.
        /// </summary>
        private static GameObject Truck()
        {
            var truck = new GameObject("Truck");
            truck.transform.position = new Vector3(100f, 0f, 0f);
            AddPivot(truck, "ExternalLeft", PIVOT_TYPE.EXTERNAL, new Vector3(-5f, 2f, 0f));
            AddPivot(truck, "ExternalRight", PIVOT_TYPE.EXTERNAL, new Vector3(5f, 2f, 0f));
            return truck;
        }

        private static Pivot AddPivot(GameObject parent, string id, PIVOT_TYPE type, Vector3 localPosition)
        {
            Pivot pivot = new GameObject(id).AddComponent<Pivot>();
            pivot.transform.SetParent(parent.transform, false);
            pivot.transform.localPosition = localPosition;
            pivot.Id = id;
            pivot.Pivots.Add(new PivotTypeIsUsed(type, true));
            return pivot;
        }

        /// <summary>
        /// The simulation scene's context with the scene's bindings and the camera and environment
        /// installers of the data folder (with the deformable ground of a snowy scenery when asked);
        /// the global camera service has read the product's screens.
        /// </summary>
        private DiContainer InstallScene(Dictionary<string, string> exerciseParameters, bool instructor = false, bool deformableSurface = false)
        {
            UnityPlayer.Reset();
            // No product's scene order: the services' instance counts start empty, whatever a test before left.
            SMKMonoInstaller.Configuration = null;
            Application.dataPath = DataPath();
            new GameObject("Tunnel").AddComponent<Perception.TunnelTrigger>();
            var contextObject = new GameObject("SceneContext");
            contextObject.SetActive(false);
            var context = contextObject.AddComponent<SceneContext>();
            bindings = contextObject.AddComponent<SceneBindings>();
            bindings.vehicle = Truck();
            bindings.exerciseParameters = exerciseParameters;
            bindings.instructor = instructor;
            var cameraInstaller = Object.Instantiate(Resources.Load<GameObject>("CameraInstaller")).GetComponent<AWSCameraInstaller>();
            var environmentInstaller = Object.Instantiate(Resources.Load<GameObject>("EnvironmentInstaller")).GetComponent<EnvironmentInstaller>();
            if (deformableSurface)
            {
                environmentInstaller.settings.hasDeformableSurface = true;
                environmentInstaller.settings._deformableSurface = Resources.Load<GameObject>("Environment/DeformableSurface");
            }
            context.Installers = new MonoInstaller[] { bindings, cameraInstaller, environmentInstaller, contextObject.AddComponent<SpawnInstaller>() };
            contextObject.SetActive(true);
            context.Container.Resolve<IGlobalCameraService>().GlobalInitialization();
            return context.Container;
        }

        /// <summary>
        /// The scene services in their order (the cameras before the environment and the mirrors'
        /// frame rate), and a frame.
        /// </summary>
        private static void StartScene(DiContainer container)
        {
            IExerciseConfiguration exercise = Fake<IExerciseConfiguration>.With();
            var cameraService = container.Resolve<IAWSPIPOCameraService>();
            cameraService.InitializeInScene(exercise);
            container.Resolve<IEnvironmentService>().InitializeInScene(exercise);
            container.Resolve<IFrameRateService>().InitializeInScene(exercise);
            UnityPlayer.Frame();
            Assert.True(cameraService.IsServiceReady);
            Assert.True(container.Resolve<IEnvironmentService>().IsServiceReady);
            Assert.True(container.Resolve<IFrameRateService>().IsServiceReady);
        }

        #endregion

        #region Environment (J17)

        /// <summary>
        /// The precipitation cones the weather effect handlers drive (the logic cameras' own roots
        /// follow their camera).
        /// </summary>
        private static GameObject[] WeatherCones()
        {
            EnvironmentEffectsRoot root = Object.FindObjectsOfType<EnvironmentEffectsRoot>().Single(r => r.RainConeGameObject.LogicCamera == null);
            return root.RainConeGameObject.ConeObjects.ToArray();
        }

        [Fact]
        public void TheExercisesSnowAtItsIntensityReachesTheSceneAndTheCamerasStepsDownAndGivesWayUnderACeiling()
        {
            DiContainer container = InstallScene(new Dictionary<string, string>
            {
                { "DAYTIME", "NIGHT" }, { "WEATHER_TYPE", "SNOW" }, { "WEATHER_INTENSITY", "HIGH" }
            });
            StartScene(container);
            var environment = container.Resolve<IEnvironmentService>();
            int refused = 0;
            environment.OnValidateFail += () => refused++;

            Assert.Equal(TDaytime.NIGHT, environment.EnvironmentConfig.CurrentDaytime);
            Assert.Equal(TWeather.SNOW, environment.EnvironmentConfig.CurrentWeather);
            Assert.Equal(TIntensity.HIGH, environment.EnvironmentConfig.CurrentIntensity);
            Assert.Equal(TAmbient.CLOUDY, environment.EnvironmentConfig.CurrentAmbient);
            Assert.Equal(1f, Shader.GetGlobalFloat("_SnowIntensity"));
            Assert.All(WeatherCones(), cone => Assert.True(cone.activeSelf));

            // One level down at a time, the far cone off at LOW; below LOW is refused.
            environment.DownIntensity();
            Assert.Equal(0.6f, Shader.GetGlobalFloat("_SnowIntensity"));
            environment.DownIntensity();
            Assert.Equal(TIntensity.LOW, environment.EnvironmentConfig.CurrentIntensity);
            Assert.Equal(0.3f, Shader.GetGlobalFloat("_SnowIntensity"));
            Assert.Equal(new[] { false, true }, WeatherCones().Select(cone => cone.activeSelf));
            environment.DownIntensity();
            Assert.Equal(1, refused);
            Assert.Equal(TIntensity.LOW, environment.EnvironmentConfig.CurrentIntensity);
            Assert.Equal(0.3f, Shader.GetGlobalFloat("_SnowIntensity"));

            // Under a ceiling (the main camera enters the scenery's tunnel) it sees no snow and
            // none can be chosen; out of it the snow comes back as it was.
            bindings.sceneFlow.ForEach(o => o.InitializeInScene());
            Collider mainCamera = container.Resolve<IAWSCameraService>().MainCamera.GetComponent<LogicCamera>().CameraCollider;
            Object.FindObjectOfType<Perception.TunnelTrigger>().SendMessage("OnTriggerEnter", mainCamera);
            Assert.Equal(TWeather.CLOUDY, environment.EnvironmentConfig.CurrentWeather);
            Assert.Equal(0f, Shader.GetGlobalFloat("_SnowIntensity"));
            environment.SetModifier(TWeather.SNOW);
            Assert.Equal(2, refused);
            Assert.Equal(TWeather.CLOUDY, environment.EnvironmentConfig.CurrentWeather);

            Object.FindObjectOfType<Perception.TunnelTrigger>().SendMessage("OnTriggerEnter", mainCamera);
            Assert.Equal(TWeather.SNOW, environment.EnvironmentConfig.CurrentWeather);
            Assert.Equal(TIntensity.LOW, environment.EnvironmentConfig.CurrentIntensity);
            Assert.Equal(0.3f, Shader.GetGlobalFloat("_SnowIntensity"));
        }


        [Fact]
        public void RainLightsTheReflectionsOfBothCamerasUntilAnotherWeatherRevertsItAndWeathersWithoutIntensityRefuseSteps()
        {
            DiContainer container = InstallScene(new Dictionary<string, string>());
            StartScene(container);
            var environment = container.Resolve<IEnvironmentService>();
            var cameras = container.Resolve<IAWSPIPOCameraService>();
            Func<ILogicCamera, bool> reflections = camera => camera.EnvironmentCameras[0].GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().profile.screenSpaceReflection.enabled;
            var enabled = new List<TModifiers>();
            var disabled = new List<TModifiers>();
            environment.OnModifierEnabled += m => enabled.Add(m.ModifierType);
            environment.OnModifierDisabled += m => disabled.Add(m.ModifierType);
            int refused = 0;
            environment.OnValidateFail += () => refused++;

            // Sunny by default: no intensity to step.
            Assert.Equal(TWeather.SUNNY, environment.EnvironmentConfig.CurrentWeather);
            environment.UpIntensity();
            Assert.Equal(1, refused);
            Assert.Equal(TIntensity.NONE, environment.EnvironmentConfig.CurrentIntensity);

            environment.SetModifier(TWeather.RAINY);
            Assert.Equal(TIntensity.LOW, environment.EnvironmentConfig.CurrentIntensity);
            Assert.True(reflections(cameras.PILogicCamera));
            Assert.True(reflections(cameras.POLogicCamera));
            environment.UpIntensity();
            Assert.Equal(TIntensity.MODERATE, environment.EnvironmentConfig.CurrentIntensity);

            environment.SetModifier(TWeather.SUNNY);
            Assert.Equal(TIntensity.NONE, environment.EnvironmentConfig.CurrentIntensity);
            Assert.False(reflections(cameras.PILogicCamera));
            Assert.False(reflections(cameras.POLogicCamera));
            Assert.DoesNotContain(environment.EnvironmentConfig.ModifiersApplied, m => m.ModifierType == TModifiers.RAINY);

            // A road modifier is a toggle: the second request switches it off.
            environment.SetModifier(TModifier.FOG);
            Assert.Contains(environment.EnvironmentConfig.ModifiersApplied, m => m.ModifierType == TModifiers.FOG);
            environment.SetModifier(TModifier.FOG);
            Assert.DoesNotContain(environment.EnvironmentConfig.ModifiersApplied, m => m.ModifierType == TModifiers.FOG);
            Assert.Equal(TModifiers.FOG, disabled.Last());
            Assert.Equal(1, enabled.Count(m => m == TModifiers.FOG));
        }

        [Fact]
        public void TheExercisesWindBlowsWithTheStrengthAndFromTheDirectionChosen()
        {
            DiContainer container = InstallScene(new Dictionary<string, string>
            {
                { "WIND_INTENSITY", "HIGH" }, { "WIND_DIRECTION", "EAST" }
            });
            StartScene(container);

            WindZone wind = Object.FindObjectsOfType<WindZone>().Single();
            Assert.Equal(1f, wind.windMain);
            Assert.Equal(90f, wind.transform.rotation.eulerAngles.y, 3);
        }

        [Fact]
        public void ChangesGoToTheServerAndTheInstructorStationAppliesThoseItReceives()
        {
            DiContainer container = InstallScene(new Dictionary<string, string>(), instructor: true);
            StartScene(container);
            var environment = container.Resolve<IEnvironmentService>();

            bindings.sentToServer.Clear();
            environment.SetModifier(TModifier.OIL);
            Assert.Equal(new[] { NetMessageType.ENVIRONMENT_DAYTIME_WEATHER, NetMessageType.ENVIRONMENT_CHANGEPRESET }, bindings.sentToServer.Select(m => m.type));
            Assert.Equal(TModifiers.OIL, ((ChangeEnvironmentPresetNetMessage)bindings.sentToServer[1].message).modifierType);

            // What another station sent, as it comes off the wire.
            var writer = new UnityEngine.Networking.NetworkWriter();
            new EnvironmentConfigurationNetMessage(TDaytime.DUSK, TWeather.HAIL, TAmbient.CLOUDY, TIntensity.HIGH).Serialize(writer);
            var received = new EnvironmentConfigurationNetMessage();
            received.Deserialize(new UnityEngine.Networking.NetworkReader(writer));
            bindings.clientHandlers[NetMessageType.ENVIRONMENT_DAYTIME_WEATHER](received);
            bindings.clientHandlers[NetMessageType.ENVIRONMENT_CHANGEPRESET](new ChangeEnvironmentPresetNetMessage(TModifiers.FOG));

            Assert.Equal(TDaytime.DUSK, environment.EnvironmentConfig.CurrentDaytime);
            Assert.Equal(TWeather.HAIL, environment.EnvironmentConfig.CurrentWeather);
            Assert.Equal(TIntensity.HIGH, environment.EnvironmentConfig.CurrentIntensity);
            Assert.Contains(environment.EnvironmentConfig.ModifiersApplied, m => m.ModifierType == TModifiers.FOG);
        }

        [Fact]
        public void TheInstructorStationsEnvironmentStopsApplyingWhatItReceivesOnceTheSceneEnds()
        {
            DiContainer container = InstallScene(new Dictionary<string, string>(), instructor: true);
            StartScene(container);

            container.Resolve<IEnvironmentService>().FinalizeInScene();

            Assert.False(bindings.clientHandlers.ContainsKey(NetMessageType.ENVIRONMENT_CHANGEPRESET));
            Assert.False(bindings.clientHandlers.ContainsKey(NetMessageType.ENVIRONMENT_DAYTIME_WEATHER));
        }

        [Fact]
        public void TheDustCloudRisesOnItsButtonInDaylightFollowsTheVehicleAndSettlesAtNightWhenItIsRefused()
        {
            DiContainer container = InstallScene(new Dictionary<string, string>());
            StartScene(container);
            var environment = container.Resolve<IEnvironmentService>();
            bindings.sceneFlow.ForEach(o => o.InitializeInScene());
            var events = new List<bool>();
            DustCloudEnvironment dust = Object.FindObjectsOfType<DustCloudEnvironment>().Single();
            dust.OnEnvEvent += (e, on) => events.Add(on);
            const int dustCloudButton = 252;

            bindings.sentToServer.Clear();
            bindings.buttons[dustCloudButton](new InputEventData());
            DustCloud cloud = bindings.vehicle.GetComponentInChildren<DustCloud>();
            Assert.True(cloud.GetComponentInChildren<ParticleSystem>().isPlaying);
            Assert.Equal(new[] { true }, events);
            Assert.True(((SingleBoolNetMessage)bindings.sentToServer.Single(m => m.type == NetMessageType.ENVIRONMENT_EVENT).message).value);

            environment.SetModifier(TDaytime.NIGHT);
            Assert.False(cloud.GetComponentInChildren<ParticleSystem>().isPlaying);
            Assert.Equal(new[] { true, false }, events);

            bindings.buttons[dustCloudButton](new InputEventData());
            Assert.False(cloud.GetComponentInChildren<ParticleSystem>().isPlaying);
            Assert.Equal(new[] { NetError.ENVIRONMENT }, bindings.errorsSent);
        }

        [Fact]
        public void WhileTheGroundDeformsIceAndTheAsphaltModifiersAreWithheldAndTheyComeBackAfterwards()
        {
            DiContainer container = InstallScene(new Dictionary<string, string>(), deformableSurface: true);
            StartScene(container);
            var environment = container.Resolve<IEnvironmentService>();
            var surface = (DeformableSurfaceEnvironment)container.Resolve<IEnvironmentComponents>().DeformableSurfaceEnvironment;
            int refused = 0;
            environment.OnValidateFail += () => refused++;
            NetMessageDelegate<BaseNetMessage> surfaceMessage = bindings.clientHandlers[NetMessageType.ENVIRONMENT_DEFORMABLE_SURFACE];

            surfaceMessage(new DeformableSurfaceMessage(true, default(ThicknessSnowMode)));
            Assert.True(surface.EnableDeformation);
            environment.SetModifier(TWeather.ICY);
            environment.SetModifier(TModifier.OIL);
            Assert.Equal(1, refused);
            Assert.Equal(TWeather.SUNNY, environment.EnvironmentConfig.CurrentWeather);
            Assert.DoesNotContain(environment.EnvironmentConfig.ModifiersApplied, m => m.ModifierType == TModifiers.OIL);

            surfaceMessage(new DeformableSurfaceMessage(false, default(ThicknessSnowMode)));
            environment.SetModifier(TWeather.ICY);
            environment.SetModifier(TModifier.OIL);
            Assert.Equal(TWeather.ICY, environment.EnvironmentConfig.CurrentWeather);
            Assert.Contains(environment.EnvironmentConfig.ModifiersApplied, m => m.ModifierType == TModifiers.OIL);
        }

        [Fact]
        public void TheDebugEnvironmentStepsThroughItsRainPresetsAndRefusesPastTheLast()
        {
            var environment = new DebugEnvironmentService();
            var sent = new List<(TWeather, TIntensity)>();
            int refused = 0;
            environment.OnEnvConfiguration += (daytime, weather, ambient, intensity) => sent.Add((weather, intensity));
            environment.OnValidateFail += () => refused++;
            environment.InitializeInScene(null);

            environment.NextWeather();
            environment.UpIntensity();
            environment.SetIntensity(TActionIntensity.UP);
            environment.UpIntensity();
            Assert.Equal(new[] { (TWeather.RAINY, TIntensity.NONE), (TWeather.RAINY, TIntensity.MODERATE), (TWeather.RAINY, TIntensity.HIGH) }, sent);
            Assert.Equal(1, refused);

            environment.NextWeather();
            Assert.Equal(TWeather.SUNNY, environment.CurrentWeather);
            Assert.Equal(TAmbient.SUNNY, environment.CurrentAmbient);
        }
        #endregion

        #region Cameras (J18)

        [Fact]
        public void ThePIPOCameraServiceMovesItsLogicCamerasThroughThePivotsAndSwitchesTheirBehaviours()
        {
            DiContainer container = InstallScene(new Dictionary<string, string>());
            StartScene(container);
            var service = container.Resolve<IAWSPIPOCameraService>();
            var changes = new List<(ILogicCamera camera, Pivot pivot)>();
            service.OnCameraPivotChanged += (camera, pivot, type) => changes.Add((camera, pivot));

            // Both cameras start following the truck.
            LogicCamera pi = (LogicCamera)service.PILogicCamera;
            LogicCamera po = (LogicCamera)service.POLogicCamera;
            Assert.Equal(LOGIC_CAMERAS.PI_EXTERNAL, pi.Setting.CameraType);
            Assert.Equal(LOGIC_CAMERAS.PO_EXTERNAL, po.Setting.CameraType);
            Assert.Single(pi.EnvironmentCameras);
            Assert.Equal(CAMERA_BEHAVIOUR.SMOOTH_FOLLOW, pi.CurrentBehaviour.Behaviour);
            Assert.Equal("SmoothFollow", pi.GetComponent<PlayMakerFSM>().ActiveStateName);
            Assert.Equal(new Vector3(100f, 0f, 0f), pi.transform.position);
            Assert.Equal(new Vector3(100f, 0f, 0f), po.transform.position);

            // The next external pivot: the first for both cameras, then the next for the PI only.
            service.NextLocalExternalCamera(APPLY_ON_CAMERA.BOTH);
            UnityPlayer.Frame();
            Assert.Equal(new Vector3(95f, 2f, 0f), pi.transform.position);
            Assert.Equal(new Vector3(95f, 2f, 0f), po.transform.position);
            Assert.Equal("Parent", pi.GetComponent<PlayMakerFSM>().ActiveStateName);
            Assert.Equal("ExternalLeft", service.CurrentPivot.GetComponent<Pivot>().Id);

            service.NextLocalExternalCamera(APPLY_ON_CAMERA.PI_CAMERA);
            UnityPlayer.Frame();
            Assert.Equal(new Vector3(105f, 2f, 0f), pi.transform.position);
            Assert.Equal(new Vector3(95f, 2f, 0f), po.transform.position);
            Assert.Equal(new[] { "ExternalLeft", "ExternalLeft", "ExternalRight" }, changes.Select(c => c.pivot.Id));
            Assert.Equal(new ILogicCamera[] { pi, po, pi }, changes.Select(c => c.camera));

            // Past the last pivot the PI starts over.
            service.NextLocalExternalCamera(APPLY_ON_CAMERA.PI_CAMERA);
            UnityPlayer.Frame();
            Assert.Equal(new Vector3(95f, 2f, 0f), pi.transform.position);

            // The free camera takes the input on the PO only.
            service.ActivateFreeCamera(APPLY_ON_CAMERA.PO_CAMERA, bindings.vehicle);
            UnityPlayer.Frame();
            Assert.False(pi.EnableFreeCameraInputEvents);
            Assert.True(po.EnableFreeCameraInputEvents);
            Assert.Equal("Free", po.GetComponent<PlayMakerFSM>().ActiveStateName);
            Assert.Equal("Parent", pi.GetComponent<PlayMakerFSM>().ActiveStateName);
            Assert.Null(changes.Last().pivot);
        }

        #endregion

        #region Rear-view mirrors

        private Camera mainCamera;

        /// <summary>
        /// The frame-rate service as a scene would hold it, with a main logic camera at the origin
        /// looking along +z.
        /// </summary>
        private FrameRateService StartFrameRateService()
        {
            UnityPlayer.Reset();
            // No product's scene order: the services' instance counts start empty, whatever a test before left.
            SMKMonoInstaller.Configuration = null;
            Application.dataPath = DataPath();
            mainCamera = new GameObject("Main").AddComponent<Camera>();
            ILogicCamera logicCamera = Fake<ILogicCamera>.With(("get_EnvironmentCameras", a => new[] { mainCamera }));

            var container = new DiContainer();
            container.Bind<ServiceHelper>().AsSingle();
            container.Bind<ICoroutineService>().FromInstance(Fake<ICoroutineService>.With());
            container.Bind<IAWSCameraService>().FromInstance(Fake<IAWSCameraService>.With(("get_MainLogicCamera", a => logicCamera)));
            container.Bind<TellaDor.Services.VR.IGlobalVRService>().FromInstance(Fake<TellaDor.Services.VR.IGlobalVRService>.With());
            FrameRateService service = container.InstantiateComponent<FrameRateService>(new GameObject("FrameRateService"));
            service.InitializeInScene(null);
            Assert.True(service.IsServiceReady);
            return service;
        }

        /// <summary>
        /// A mirror camera and the renderer showing its image, placed at z.
        /// </summary>
        private Camera SubscribeMirror(FrameRateService service, float z)
        {
            Camera camera = new GameObject("MirrorCamera").AddComponent<Camera>();
            MeshRenderer mirror = new GameObject("Mirror").AddComponent<MeshRenderer>();
            mirror.transform.position = new Vector3(0f, 0f, z);
            service.SubscribeCamera(camera, 30f, 60f, mirror);
            return camera;
        }

        [Fact]
        public void MirrorCamerasRenderInTurnThreeAFrameSoSixMirrorsRenderEverySecondFrame()
        {
            FrameRateService service = StartFrameRateService();
            List<Camera> mirrors = Enumerable.Range(0, 6).Select(i => SubscribeMirror(service, 10f)).ToList();
            Assert.All(mirrors, m => Assert.False(m.enabled));

            var rendered = new List<bool[]>();
            for (int frame = 0; frame < 4; frame++)
            {
                UnityPlayer.Frame();
                rendered.Add(mirrors.Select(m => m.enabled).ToArray());
            }

            for (int frame = 0; frame < 4; frame++)
            {
                Assert.Equal(3, rendered[frame].Count(on => on));
                for (int i = 0; i < 6; i++)
                {
                    Assert.Equal(i / 3 == frame % 2, rendered[frame][i]);
                }
            }
        }

        [Fact]
        public void AMirrorTheMainCameraDoesNotSeeDoesNotRenderOnItsTurn()
        {
            FrameRateService service = StartFrameRateService();
            Camera seen = SubscribeMirror(service, 10f);
            Camera behind = SubscribeMirror(service, -10f);

            for (int frame = 0; frame < 3; frame++)
            {
                UnityPlayer.Frame();
                Assert.True(seen.enabled);
                Assert.False(behind.enabled);
            }
        }

        #endregion
    }
}
