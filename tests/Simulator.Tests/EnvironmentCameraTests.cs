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
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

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
        /// The trainee's simulation after the boot with the exercise's parameters (put among the
        /// menu's choices) (and a snowy scenery's deformable ground on the environment installer
        /// when asked; the scenery's objects when given).
        /// </summary>
        private static DiContainer StartScene(Dictionary<string, string> exerciseParameters, bool deformableSurface = false, Action<SceneryData> sceneryObjects = null)
        {
            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.Login(boot);
            foreach (KeyValuePair<string, string> parameter in exerciseParameters)
            {
                boot.Resolve<IContextService>().CurrentExerciseParameteres[parameter.Key] = parameter.Value;
            }
            if (deformableSurface)
            {
                EnvironmentInstaller installer = Resources.Load<GameObject>("EnvironmentInstaller").GetComponent<EnvironmentInstaller>();
                installer.settings.hasDeformableSurface = true;
                installer.settings._deformableSurface = Resources.Load<GameObject>("Environment/DeformableSurface");
            }
            DiContainer scene = BootedSimulation.Load(boot, sceneryObjects);
            Assert.True(BootedSimulation.Loaded);
            return scene;
        }

        /// <summary>
        /// The messages of a type that reach the server of the trainee's station (its host), as
        /// another station's server handler reads them.
        /// </summary>
        internal static List<T> AtTheServer<T>(DiContainer scene, NetMessageType type) where T : BaseNetMessage, new()
        {
            var received = new List<T>();
            scene.Resolve<INetworkMessageService>().RegisterServerMessageHandler(type, message => received.Add(message.ReadMessage<T>()));
            return received;
        }

        /// <summary>What another station sends to the trainee's station, as it comes off the wire.</summary>
        internal static void FromTheServer(DiContainer scene, NetMessageType type, BaseNetMessage message)
        {
            scene.Resolve<INetworkMessageService>().ServerSendMessageToAll(type, message);
            UnityPlayer.Run(3);
        }

        #endregion

        #region The simulation scene's cameras and mirrors

        /// <summary>
        /// The trainee's simulation after the boot: in the product's order the cameras start once
        /// the truck is ready, then the environment, the mirrors and their frame rate. The truck's mirror
        /// pivots hang from it in their order, each camera rendering into the truck's texture of its
        /// name with the configuration's field of view; the frame-rate service renders a mirror while
        /// the main camera sees its glass; a side's switch reaches that side's glass only.
        /// </summary>
        [Fact]
        public void TheScenesMirrorsRenderIntoTheTrucksTexturesWhileTheMainCameraSeesThem()
        {
            DiContainer container = BootedSimulation.Start();
            var truck = (TellaDor.Vehicles.BaseUserVehicle)container.Resolve<IVehicleService>().MainVehicle;
            var rearview = (RearviewService)container.Resolve<IRearviewService>();
            VehicleRearviewsDescriptor glass = truck.GetComponentInVehicle<VehicleRearviewsDescriptor>();

            Assert.Equal(new[] { "RearviewLeft", "RearviewRight" }, rearview.Rearviews.Select(mirror => mirror.name));
            List<Camera> mirrors = rearview.Rearviews.Select(mirror => mirror.RearviewCamera.GetComponent<Camera>()).ToList();
            foreach (RearviewDescriptor mirror in rearview.Rearviews)
            {
                Camera camera = mirror.RearviewCamera.GetComponent<Camera>();
                Assert.True(mirror.transform.IsChildOf(truck.transform));
                Assert.Same(glass.rearviews.Single(texture => texture.name == mirror.name), camera.targetTexture);
                Assert.Equal(25f, camera.fieldOfView);
                Assert.Equal(mirror.name.Replace("Rearview", "Mirror"), mirror.rearviewRenderer.name);
            }

            Camera main = container.Resolve<IAWSCameraService>().MainLogicCamera.EnvironmentCameras[0];
            main.transform.position = truck.transform.position - 20f * Vector3.forward;
            main.transform.rotation = Quaternion.identity;
            UnityPlayer.Frame();
            Assert.All(mirrors, camera => Assert.True(camera.enabled));
            main.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            UnityPlayer.Frame();
            Assert.All(mirrors, camera => Assert.False(camera.enabled));

            rearview.SwitchLeftRearviews(false);
            Assert.Equal(1f, glass.rearviewsRenderers[0].sharedMaterial.GetFloat("_State"));
            Assert.Equal(0f, glass.rearviewsRenderers[1].sharedMaterial.GetFloat("_State"));
        }

        #endregion

        #region Environment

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
            DiContainer container = StartScene(new Dictionary<string, string>
            {
                { "DAYTIME", "NIGHT" }, { "WEATHER_TYPE", "SNOW" }, { "WEATHER_INTENSITY", "HIGH" }
            });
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

            // Under a ceiling (the main camera enters the scenery's tunnel, which joins the loaded
            // scene's flow as its context injects it) it sees no snow and none can be chosen; out
            // of it the snow comes back as it was.
            container.InstantiateComponent<Perception.TunnelTrigger>(new GameObject("Tunnel"));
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

            // With two tunnels, one gone: the one left still puts the camera under its ceiling.
            Perception.TunnelTrigger second = container.InstantiateComponent<Perception.TunnelTrigger>(new GameObject("Tunnel2"));
            Object.DestroyImmediate(GameObject.Find("Tunnel"));
            second.SendMessage("OnTriggerEnter", mainCamera);
            Assert.Equal(TWeather.CLOUDY, environment.EnvironmentConfig.CurrentWeather);
        }


        /// <summary>
        /// A practice whose weather (clicks on its parameter past the others) and intensity are
        /// chosen on the practice screen, loaded; returns its scene's container.
        /// </summary>
        private static DiContainer ChosenWeather(IGUIService gui, int weatherClicks, int intensityClicks)
        {
            TellaDor.HUD.HDES_FreePracticeMenu practice = TraineeFlowTests.Practice(gui);
            for (int click = 0; click < weatherClicks + intensityClicks; click++)
                TraineeFlowTests.Click(practice.GridGameObject.transform.GetChild(click < weatherClicks ? 4 : 5).gameObject);
            TraineeFlowTests.Click(practice.AcceptButton.gameObject);
            TraineeFlowTests.TypeOnTheIdForm("52998224725");
            DiContainer scene = BootedSimulation.AwaitLoad();
            Assert.True(BootedSimulation.Loaded);
            return scene;
        }

        /// <summary>
        /// Snow at its low intensity chosen on the practice screen, the practice ended by its
        /// in-game end button; the next practice, with rain at its moderate intensity, has no snow
        /// and the truck's windshield takes the rain's moderate drops; the one after, hail at its
        /// low intensity, the hail's low drops.
        /// </summary>
        [Fact]
        public void ASnowyPracticeLeavesNoSnowInTheNextRainyOneAndRainAndHailReachTheWindshield()
        {
            DiContainer boot = BootedSimulation.Boot();
            var gui = boot.Resolve<IGUIService>();
            BootedSimulation.BehindTheLicence(boot);
            BootedSimulation.RegisterScenes(boot);
            ChosenWeather(gui, 5, 1);
            Assert.Equal(0.3f, Shader.GetGlobalFloat("_SnowIntensity"));
            Func<DiContainer, float> drops = scene => WindshieldManager.GetGlassMaterial(((BaseUserVehicle)scene.Resolve<IVehicleService>().MainVehicle)
                .GetComponentInVehicle<VehicleMeshDescriptor>().mainSkinnedMesh).GetFloat(GlassHelper.STATIC_RAIN_INTENSITY);
            foreach (var (weather, intensity, preset) in new[] { (2, 2, 0.6f), (4, 1, 0.2f) })
            {
                TraineeFlowTests.Click(((Component)gui.CurrentScreen).transform.Find("EndExercise").gameObject);
                UnityPlayer.Run(3);
                DiContainer scene = ChosenWeather(gui, weather, intensity);
                Assert.Equal(preset, drops(scene));
                Assert.Equal(0f, Shader.GetGlobalFloat("_SnowIntensity"));
            }
        }

        [Fact]
        public void RainLightsTheReflectionsOfBothCamerasUntilAnotherWeatherRevertsItAndWeathersWithoutIntensityRefuseSteps()
        {
            DiContainer container = StartScene(new Dictionary<string, string>());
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
            DiContainer container = StartScene(new Dictionary<string, string>
            {
                { "WIND_INTENSITY", "HIGH" }, { "WIND_DIRECTION", "EAST" }
            });

            WindZone wind = Object.FindObjectsOfType<WindZone>().Single();
            Assert.Equal(1f, wind.windMain);
            Assert.Equal(90f, wind.transform.rotation.eulerAngles.y, 3);
        }

        /// <summary>The dust cloud's key pressed (and let go) on the on-screen controls.</summary>
        private static void PressDustCloud()
        {
            OnGUIControllerForRewired.Instance.SetAction(VehicleSystemsTests.Action(RewiredActions.Environment_DustCloud), true);
            UnityPlayer.Frame();
            OnGUIControllerForRewired.Instance.SetAction(VehicleSystemsTests.Action(RewiredActions.Environment_DustCloud), false);
            UnityPlayer.Run(3);
        }

        [Fact]
        public void TheDustCloudRisesOnItsButtonInDaylightFollowsTheVehicleAndSettlesAtNightWhenItIsRefused()
        {
            DiContainer container = StartScene(new Dictionary<string, string>());
            var environment = container.Resolve<IEnvironmentService>();
            var events = new List<bool>();
            DustCloudEnvironment dust = Object.FindObjectsOfType<DustCloudEnvironment>().Single();
            dust.OnEnvEvent += (e, on) => events.Add(on);
            List<SingleBoolNetMessage> sent = AtTheServer<SingleBoolNetMessage>(container, NetMessageType.ENVIRONMENT_EVENT);
            List<ErrorNetMessage> errors = AtTheServer<ErrorNetMessage>(container, NetMessageType.PI_ERROR);

            PressDustCloud();
            var truck = (BaseUserVehicle)container.Resolve<IVehicleService>().MainVehicle;
            DustCloud cloud = truck.GetComponentInChildren<DustCloud>();
            Assert.True(cloud.GetComponentInChildren<ParticleSystem>().isPlaying);
            Assert.Equal(new[] { true }, events);
            Assert.True(sent.Single().value);

            environment.SetModifier(TDaytime.NIGHT);
            Assert.False(cloud.GetComponentInChildren<ParticleSystem>().isPlaying);
            Assert.Equal(new[] { true, false }, events);

            PressDustCloud();
            Assert.False(cloud.GetComponentInChildren<ParticleSystem>().isPlaying);
            Assert.Equal(new[] { NetError.ENVIRONMENT }, errors.Select(error => error.errorId));
        }

        [Fact]
        public void WhileTheGroundDeformsIceAndTheAsphaltModifiersAreWithheldAndTheyComeBackAfterwards()
        {
            DiContainer container = StartScene(new Dictionary<string, string>(), deformableSurface: true);
            var environment = container.Resolve<IEnvironmentService>();
            var surface = (DeformableSurfaceEnvironment)container.Resolve<IEnvironmentComponents>().DeformableSurfaceEnvironment;
            int refused = 0;
            environment.OnValidateFail += () => refused++;

            FromTheServer(container, NetMessageType.ENVIRONMENT_DEFORMABLE_SURFACE, new DeformableSurfaceMessage(true, default(ThicknessSnowMode)));
            Assert.True(surface.EnableDeformation);
            environment.SetModifier(TWeather.ICY);
            environment.SetModifier(TModifier.OIL);
            Assert.Equal(1, refused);
            Assert.Equal(TWeather.SUNNY, environment.EnvironmentConfig.CurrentWeather);
            Assert.DoesNotContain(environment.EnvironmentConfig.ModifiersApplied, m => m.ModifierType == TModifiers.OIL);

            FromTheServer(container, NetMessageType.ENVIRONMENT_DEFORMABLE_SURFACE, new DeformableSurfaceMessage(false, default(ThicknessSnowMode)));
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

        #region Cameras

        /// <summary>
        /// The logic cameras take the scenery's settings (the PI's horizontal field of view of 45
        /// degrees, the PO's 60, on a 16:9 screen), follow the catalogue's truck, move to its external
        /// pivot (past the last, the PI starts over) and switch their behaviours.
        /// </summary>
        [Fact]
        public void ThePIPOCameraServiceMovesItsLogicCamerasThroughThePivotsAndSwitchesTheirBehaviours()
        {
            DiContainer container = StartScene(new Dictionary<string, string>(), sceneryObjects: scenery =>
            {
                BootedSimulation.Objects(scenery);
                scenery.PICameraSetting = Object.Instantiate(Resources.Load<LogicCameraSetting>("Cameras/PIExternalCamera"));
                scenery.PICameraSetting.FieldOfView = 45f;
            });
            var service = container.Resolve<IAWSPIPOCameraService>();
            var truck = (BaseUserVehicle)container.Resolve<IVehicleService>().MainVehicle;
            Transform external = truck.Model3D.GetComponentsInChildren<Pivot>().Single(p => p.Id == "External").transform;
            var changes = new List<(ILogicCamera camera, Pivot pivot)>();
            service.OnCameraPivotChanged += (camera, pivot, type) => changes.Add((camera, pivot));

            // Both cameras start following the truck (their FSMs start on the frame after the load).
            UnityPlayer.Frame();
            LogicCamera pi = (LogicCamera)service.PILogicCamera;
            LogicCamera po = (LogicCamera)service.POLogicCamera;
            Assert.Equal(LOGIC_CAMERAS.PI_EXTERNAL, pi.Setting.CameraType);
            Assert.Equal(LOGIC_CAMERAS.PO_EXTERNAL, po.Setting.CameraType);
            Assert.Single(pi.EnvironmentCameras);
            Assert.Equal(26.23f, pi.EnvironmentCameras[0].fieldOfView, 2);
            Assert.Equal(35.98f, po.EnvironmentCameras[0].fieldOfView, 2);
            Assert.Equal(CAMERA_BEHAVIOUR.SMOOTH_FOLLOW, pi.CurrentBehaviour.Behaviour);
            Assert.Equal("SmoothFollow", pi.GetComponent<PlayMakerFSM>().ActiveStateName);
            Assert.Equal(truck.Model3D.transform.position, pi.transform.position);
            Assert.Equal(truck.Model3D.transform.position, po.transform.position);

            // The external pivot for both cameras, then, past the last, the first again for the PI only.
            service.NextLocalExternalCamera(APPLY_ON_CAMERA.BOTH);
            UnityPlayer.Frame();
            Assert.Equal(external.position, pi.transform.position);
            Assert.Equal(external.position, po.transform.position);
            Assert.Equal("Parent", pi.GetComponent<PlayMakerFSM>().ActiveStateName);
            Assert.Equal("External", service.CurrentPivot.GetComponent<Pivot>().Id);
            service.NextLocalExternalCamera(APPLY_ON_CAMERA.PI_CAMERA);
            UnityPlayer.Frame();
            Assert.Equal(external.position, pi.transform.position);
            Assert.Equal(new ILogicCamera[] { pi, po, pi }, changes.Select(c => c.camera));

            // The free camera takes the input on the PO only.
            service.ActivateFreeCamera(APPLY_ON_CAMERA.PO_CAMERA, truck.Model3D);
            UnityPlayer.Frame();
            Assert.False(pi.EnableFreeCameraInputEvents);
            Assert.True(po.EnableFreeCameraInputEvents);
            Assert.Equal("Free", po.GetComponent<PlayMakerFSM>().ActiveStateName);
            Assert.Equal("Parent", pi.GetComponent<PlayMakerFSM>().ActiveStateName);
            Assert.Null(changes.Last().pivot);
        }

        /// <summary>
        /// The cab's camera buttons (pressed on screen) in the trainee's simulation after the boot:
        /// the driving button puts both cameras (the view cloned) at the driver's seat, the truck's
        /// driving pivot, where the main camera sees the mirrors' glass (their cameras render), and
        /// they follow it there as the physics drives the truck's body; the external button puts them
        /// at the external pivot, which they follow.
        /// </summary>
        [Fact]
        public void TheCabsCameraButtonsChangeTheViewToTheDriversSeatAndToTheExternalView()
        {
            DiContainer scene = BootedSimulation.Start();
            var service = scene.Resolve<IAWSPIPOCameraService>();
            var truck = (BaseUserVehicle)scene.Resolve<IVehicleService>().MainVehicle;
            Pivot[] pivots = truck.Model3D.GetComponentsInChildren<Pivot>();
            Transform driving = pivots.Single(p => p.Id == "Driving").transform;
            Transform external = pivots.Single(p => p.Id == "External").transform;
            UnityPlayer.Frame();

            OnGUIControllerForRewired.Instance.SetAction(VehicleSystemsTests.Action(RewiredActions.Camera_Driving), true);
            UnityPlayer.Run(2);
            Assert.Equal(driving.position, service.PICamera.position);
            Assert.Equal(driving.position, service.POCamera.position);
            Assert.Equal("SmoothFollow", service.PICamera.GetComponent<PlayMakerFSM>().ActiveStateName);
            Assert.All(((RearviewService)scene.Resolve<IRearviewService>()).Rearviews, mirror => Assert.True(mirror.RearviewCamera.GetComponent<Camera>().enabled, mirror.name));
            // The physics drives the truck's body: its model, and the views with it, follow.
            Transform body = truck.Physics.transform;
            Vector3 start = body.position;
            VehicleTests.Drive.Body(truck, 10f);
            UnityPlayer.Run(30);
            Assert.True(Vector3.Distance(start, body.position) > 1f);
            Assert.Equal(body.position, truck.Model3D.transform.position);
            Assert.Equal(driving.position, service.PICamera.position);

            OnGUIControllerForRewired.Instance.SetAction(VehicleSystemsTests.Action(RewiredActions.Camera_External), true);
            UnityPlayer.Run(2);
            Assert.Equal(external.position, service.PICamera.position);
            UnityPlayer.Run(10);
            Assert.Equal(body.position, truck.Model3D.transform.position);
            Assert.Equal(external.position, service.PICamera.position);
            Assert.Equal(external.position, service.POCamera.position);
        }

        #endregion

        #region Rear-view mirrors

        /// <summary>
        /// The scene's frame-rate service with the truck's two mirrors and four more mirror
        /// cameras whose glass (on the truck) the main camera sees from behind the truck: three
        /// render a frame, so each renders every second frame.
        /// </summary>
        [Fact]
        public void MirrorCamerasRenderInTurnThreeAFrameSoSixMirrorsRenderEverySecondFrame()
        {
            DiContainer container = StartScene(new Dictionary<string, string>());
            var truck = (BaseUserVehicle)container.Resolve<IVehicleService>().MainVehicle;
            Camera main = container.Resolve<IAWSCameraService>().MainLogicCamera.EnvironmentCameras[0];
            main.transform.position = truck.transform.position - 20f * Vector3.forward;
            main.transform.rotation = Quaternion.identity;
            List<Camera> mirrors = ((RearviewService)container.Resolve<IRearviewService>()).Rearviews.Select(mirror => mirror.RearviewCamera.GetComponent<Camera>()).ToList();
            for (int i = 0; i < 4; i++)
            {
                Camera camera = new GameObject("MirrorCamera").AddComponent<Camera>();
                MeshRenderer glass = new GameObject("Mirror").AddComponent<MeshRenderer>();
                glass.transform.position = truck.transform.position;
                container.Resolve<IFrameRateService>().SubscribeCamera(camera, 30f, 60f, glass);
                mirrors.Add(camera);
            }

            var rendered = new List<bool[]>();
            for (int frame = 0; frame < 4; frame++)
            {
                UnityPlayer.Frame();
                rendered.Add(mirrors.Select(m => m.enabled).ToArray());
            }

            Assert.All(rendered, frame => Assert.Equal(3, frame.Count(on => on)));
            for (int frame = 1; frame < 4; frame++)
            {
                Assert.All(Enumerable.Range(0, 6), i => Assert.NotEqual(rendered[frame - 1][i], rendered[frame][i]));
            }
        }

        #endregion
    }
}
