using TellaDor.Services;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// The scene's physic environment (the ground materials) as the vehicle audio service
    /// uses it.
    /// </summary>
    [Collection("Unity")]
    public class PhysicEnvironmentTests
    {
        /// <summary>
        /// The trainee's simulation after the boot: the vehicle audio service puts the wheels'
        /// audio piece in the truck's sounds piece and hands the wheel sounds the scene's ground
        /// materials (on the scene's ground piece, as the scenery would hold them); each frame the
        /// ground under the wheels picks the rolling surface.
        /// </summary>
        [Fact]
        public void TheWheelsRollOnTheSurfaceOfTheScenesGroundMaterialUnderThem()
        {
            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.Login(boot);
            var asphalt = new PhysicMaterial();
            var grass = new PhysicMaterial();
            Resources.Load<GameObject>("Environment/PhysicEnvironment").GetComponent<PhysicEnvironmentService>().groundMaterials = new[] { asphalt, grass };
            DiContainer scene = BootedSimulation.Load(boot);
            Assert.True(BootedSimulation.Loaded);
            var truck = (BaseUserVehicle)scene.Resolve<IVehicleService>().MainVehicle;
            // The physics' part: the ground under the first wheel.
            VehicleBase.WheelState wheel = truck.Dynamics.Wheels.WheelStates()[0];
            wheel.grounded = true;
            wheel.groundMaterial = new GroundMaterial { physicMaterial = grass };
            UnityPlayer.Frame();

            GameObject rolling = truck.GetComponentInChildren<WheelAudio>(true).gameObject;
            uint group = AkSoundEngine.GetIDFromString(WheelAudioManager.ROLLING_GROUP);
            Assert.Equal(AkSoundEngine.GetIDFromString("Rodadura_Hierba"), AkSoundEngine.GetSwitch(group, rolling));
            wheel.groundMaterial = new GroundMaterial { physicMaterial = asphalt };
            UnityPlayer.Frame();
            Assert.Equal(AkSoundEngine.GetIDFromString("Rodadura_Asfalto"), AkSoundEngine.GetSwitch(group, rolling));
        }
    }
}
