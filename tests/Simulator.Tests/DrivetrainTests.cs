using TellaDor.Services;
using TellaDor.Vehicles;
using VehicleDynamics;
using VehiclePhysics;
using Xunit;
using static Simulator.Tests.VehicleSystemsTests;

namespace Simulator.Tests
{
    /// <summary>
    /// Driving controls through the drivetrain: the cabin's levers and pedals through their
    /// input modules to the vehicle's speed control device.
    /// </summary>
    [Collection("Unity")]
    public class DrivetrainTests
    {
        private static void Press(BabelSignal signal)
        {
            BabelInput.SetButtonValue(signal, 1f);
            Frames(2);
            BabelInput.SetButtonValue(signal, 0f);
            Frames(2);
        }

        [Fact]
        public void TheMultifunctionLeverLimitsTheSpeedAtTheCurrentOneAndThrottlePastTheLimitIsReportedOnce()
        {
            // The truck of the simulation after the boot, its device and the lever's module its prefab's.
            var truck = (BaseUserVehicle)BootedSimulation.Start().Resolve<IVehicleService>().MainVehicle;
            var device = truck.GetComponentInVehicle<SpeedControlDevice>();
            VehicleBase vehicle = truck.Dynamics.VehicleBase;
            int reports = 0;
            device.OnTryingMoveFasterThanSpeedLimit += () => reports++;
            // 20 m/s.
            vehicle.data.Set(Channel.Vehicle, 0, 20000);

            // Front before the button sets nothing: the device is off.
            Press(BabelSignal.MultifunctionLeverFront);
            Assert.False(device.IsActive);
            Press(BabelSignal.MultifunctionLeverButton);
            Press(BabelSignal.MultifunctionLeverFront);
            Assert.True(device.IsActive);
            Assert.Equal(72f, device.SpeedLimit, 3);
            Press(BabelSignal.MultifunctionLeverFront);
            Assert.Equal(73f, device.TargetSpeedInKmH, 3);

            BabelInput.SetButtonValue(BabelSignal.Throttle, 0.5f);
            try
            {
                Frames(3);
                Assert.False(device.IsTriyingMoveFasterThanSpeedLimit);
                // 75 km/h.
                vehicle.data.Set(Channel.Vehicle, 0, 20833);
                Frames(3);
                Assert.True(device.IsTriyingMoveFasterThanSpeedLimit);
                Assert.Equal(1, reports);

                Press(BabelSignal.MultifunctionLeverUp);
                Assert.Equal(SpeedControlDevice.Status.Off, device.CurrentStatus);
                Assert.False(device.IsTriyingMoveFasterThanSpeedLimit);
            }
            finally
            {
                ReleaseCabin();
            }
        }
    }
}
