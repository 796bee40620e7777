using System;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.Audio;
using TellaDor.Services.EnvironmentService;
using TellaDor.SimulatorModes;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using Xunit;
using Zenject;
using static Simulator.Tests.GuiServiceTests;

namespace Simulator.Tests
{
    /// <summary>
    /// The scene's physic environment (the ground materials) as the vehicle audio service (J21)
    /// uses it.
    /// </summary>
    [Collection("Unity")]
    public class PhysicEnvironmentTests
    {
        /// <summary>
        /// The vehicle audio service puts the wheels' audio piece (loaded from the bundles) in the
        /// truck's sounds piece (loaded by the spawn service from the bundles), hands the wheel sounds the scene's ground materials and, each
        /// frame, the ground under the wheels picks the rolling surface.
        /// </summary>
        [Fact]
        public void TheWheelsRollOnTheSurfaceOfTheScenesGroundMaterialUnderThem()
        {
            UnityPlayer.Reset();
            Application.dataPath = DataPath();
            var container = new DiContainer();
            container.Bind<ServiceHelper>().AsSingle();
            container.Bind<IEnvironmentComponents>().FromInstance(Fake<IEnvironmentComponents>.With());
            var ground = new GameObject("PhysicEnvironment").AddComponent<PhysicEnvironmentService>();
            var asphalt = new PhysicMaterial();
            var grass = new PhysicMaterial();
            ground.groundMaterials = new[] { asphalt, grass };
            container.Bind<IPhysicEnvironmentService>().FromInstance(ground);
            container.Bind<IGlobalAudioService>().To<GlobalAudioService>().FromNewComponentOnNewGameObject().AsSingle();
            container.Bind<IVehicleAudioService>().To<VehicleAudioService>().FromNewComponentOnNewGameObject().AsSingle();
            container.Bind<IOrchestrator>().FromInstance(Fake<IOrchestrator>.With());
            container.Bind<IInputService>().FromInstance(Fake<IInputService>.With());
            container.Bind<IDataBusService>().FromInstance(Fake<IDataBusService>.With());
            container.Bind<IEnvironmentService>().FromInstance(Fake<IEnvironmentService>.With());
            container.Bind<IVehicleWiperManager>().FromInstance(Fake<IVehicleWiperManager>.With());
            container.Bind<IConfiguration>().FromInstance(new ConfigurationFromFile("ST"));
            container.Bind<INetworkService>().FromInstance(Fake<INetworkService>.With());
            BundleCheck.Bind(container);
            container.Bind<ISimulatorModes>().To<SimulatorModes>().AsSingle();
            container.Bind<ISpawnService>().To<SpawnService>().AsSingle();
            BundleCheck.BeginBehind(container);
            var piece = new VehicleFactory.VehiclePiece();
            VehicleSystemsTests.SetField(piece, "_entityName", "TruckSounds.prefab");
            piece.SetSpawnServiceAndLoad(container.Resolve<ISpawnService>(), loaded => { });
            for (int frame = 0; frame < 5 && !piece.IsLoaded; frame++)
            {
                UnityPlayer.Frame();
            }
            var pieces = new VehicleFactory.VehiclePiecesCollection.Pieces();
            VehicleSystemsTests.SetField(pieces, "_soundsPrefab", piece);
            var factory = new VehicleFactory.VehicleFactory(pieces, container);
            container.Bind<VehicleFactory.IVehicleFactoryService>().FromInstance(Fake<VehicleFactory.IVehicleFactoryService>.With(("get_MotorVehicleFactory", a => factory)));
            var wheel = new VehicleBase.WheelState { grounded = true, groundMaterial = new GroundMaterial { physicMaterial = grass } };
            IVehicle dynamics = Fake<IVehicle>.With(("IsReady", a => true),
                ("GetInteriorComponent<IEngine>", a => Fake<IEngine>.With()),
                ("GetInteriorComponent<IVehicleInput>", a => Fake<IVehicleInput>.With(("KeyState", a => -1))),
                ("get_VehicleRigidbody", a => Fake<IVehicleRigidbody>.With()),
                ("get_Wheels", a => Fake<IWheels>.With(("WheelStates", a => new[] { wheel }))));
            Transform soundsInVehicle = null;
            IUserVehicle truck = Fake<IUserVehicle>.With(("get_Dynamics", a => dynamics), ("AddChild", a => soundsInVehicle = (Transform)a[0]));
            container.Bind<IVehicleService>().FromInstance(Fake<IVehicleService>.With(("get_MainVehicle", a => truck)));
            var service = (VehicleAudioService)container.Resolve<IVehicleAudioService>();
            bool ready = false;
            service.OnServiceReady += s => ready = true;

            service.InitializeInScene(null);
            for (int frame = 0; frame < 5 && !ready; frame++)
            {
                UnityPlayer.Frame();
            }
            Assert.True(ready);
            UnityPlayer.Frame();

            GameObject rolling = soundsInVehicle.GetComponentInChildren<WheelAudio>(true).gameObject;
            uint group = AkSoundEngine.GetIDFromString(WheelAudioManager.ROLLING_GROUP);
            Assert.Equal(AkSoundEngine.GetIDFromString("Rodadura_Hierba"), AkSoundEngine.GetSwitch(group, rolling));
            wheel.groundMaterial = new GroundMaterial { physicMaterial = asphalt };
            UnityPlayer.Frame();
            Assert.Equal(AkSoundEngine.GetIDFromString("Rodadura_Asfalto"), AkSoundEngine.GetSwitch(group, rolling));
        }
    }
}
