/*
 * Sensor contract with a Sample call, plus VehicleBase injection.
 */
namespace VehicleDynamics.Sensor
{
    public interface ISensor : IVehiclePhysicsReliant
    {
        void Sample();
    }
}
