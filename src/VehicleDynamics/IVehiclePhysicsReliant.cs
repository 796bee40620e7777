/*
 * Implemented by parts that must be handed the VehicleBase through SetVehiclePhysics.
 */
using VehiclePhysics;

namespace VehicleDynamics
{
    public interface IVehiclePhysicsReliant
    {
        void SetVehiclePhysics(VehicleBase vehiclebase);
    }

}
