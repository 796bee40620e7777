using TellaDor.Services.AWSCamera;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Binds the cameras of a simulation scene: the camera settings and behaviours, the logic
    /// camera and precipitation templates with their factories, the camera system, the pivots, the
    /// weather effect handlers, the PI/PO camera service (the replay's in replay mode), the
    /// mirrors' frame-rate service, the rear-view service and a camera of each mirror.
    /// </summary>
    public class AWSCameraInstaller : SMKMonoInstaller
    {
        public LogicCameraSetting[] cameraSettings;
        public AbstractCameraBehaviourData[] cameraBehaviours;

        public GameObject logicCameraTemplate;
        public GameObject environmentCameraTemplate;
        public GameObject vehicleCameraTemplate;
        public GameObject effectsCameraTemplate;
        public GameObject globalCameraTemplate;
        public EnvironmentEffectsRoot environmentEffectsRootTemplate;
        public GameObject rearviewCameraTemplate;
        public string rainShader;

        public override void InstallBindings()
        {
            Container.BindInstance(cameraSettings);
            Container.BindInstance(cameraBehaviours);
            Container.Bind<GameObject>().WithId("environmentCameraTemplate").FromInstance(environmentCameraTemplate);
            Container.Bind<GameObject>().WithId("vehicleCameraTemplate").FromInstance(vehicleCameraTemplate);
            Container.Bind<GameObject>().WithId("effectsCameraTemplate").FromInstance(effectsCameraTemplate);
            Container.Bind<GameObject>().WithId("globalCameraTemplate").FromInstance(globalCameraTemplate);
            Container.Bind<Shader>().WithId("rainShader").FromInstance(Shader.Find(rainShader));
            // Each logic camera gets its own precipitation root from the template; the weather
            // effect handlers drive the scene's one live root.
            Container.BindInstance(environmentEffectsRootTemplate).WhenInjectedInto<RainRootFactory>();
            Container.Bind<EnvironmentEffectsRoot>().FromComponentInNewPrefab(environmentEffectsRootTemplate).AsSingle().WhenInjectedInto<AbstractCameraEffectHandler>();

            Container.Bind<IFactory<LogicCameraSetting, LogicCamera>>().FromMethod(context => new LogicCameraFactory(context.Container, logicCameraTemplate)).AsSingle();
            Container.Bind<IFactory<LogicCameraSetting, LogicCamera, EnvironmentEffectsRoot>>().To<RainRootFactory>().AsSingle();
            Container.Bind<IAWSCameraSystem>().To<AWSCameraSystem>().AsSingle();
            Container.Bind<PivotHandler>().AsSingle();

            Container.Bind<ICameraEffectHandler>().To<RainyEffectHandler>().AsSingle();
            Container.Bind<ICameraEffectHandler>().To<HailEffectHandler>().AsSingle();
            Container.Bind<ICameraEffectHandler>().To<SnowEffectHandler>().AsSingle();

            System.Type cameraService = SimMode != null && SimMode.IsReplayMode() ? typeof(AWSReplayCameraService) : typeof(AWSPIPOCameraService);
            Container.Bind(typeof(IAWSCameraService), typeof(IAWSPIPOCameraService), typeof(ISceneService)).To(cameraService).FromNewComponentOnNewGameObject().AsSingle();
            Container.Bind(typeof(IFrameRateService), typeof(ISceneService)).To<FrameRateService>().FromNewComponentOnNewGameObject().AsSingle();
            Container.Bind(typeof(IRearviewService), typeof(ISceneService), typeof(ITickable), typeof(System.IDisposable)).To<RearviewService>().AsSingle();
            Container.Bind<RearviewCameras>().FromComponentInNewPrefab(rearviewCameraTemplate).AsTransient();
        }
    }
}
