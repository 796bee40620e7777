/*
 * Wheel contract: sleep velocity and criteria, per-wheel states, and wheel index lookup by axle
 * and position, where position defaults to WheelPos.Default.
 */
using VehiclePhysics;

namespace VehicleDynamics
{
    public interface IWheels : IComponent
    {
        float GetWheelSleepVelocity();

        VehicleBase.WheelState[] WheelStates();

        VehicleBase.VehicleSleepCriteria GetSleepCriteria();

        int GetWheelIndex(int axle, VehicleBase.WheelPos position = VehicleBase.WheelPos.Default);
    }
}
