using System.Collections.Generic;
using System.Linq;
using TellaDor;
using TellaDor.Services;
using UnityEngine;
using Xunit;
using Zenject;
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
        #region Rear-view mirrors

        private Camera mainCamera;

        /// <summary>
        /// The frame-rate service as a scene would hold it, with a main logic camera at the origin
        /// looking along +z.
        /// </summary>
        private FrameRateService StartFrameRateService()
        {
            UnityPlayer.Reset();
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
