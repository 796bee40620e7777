/*
 * Engine contract that also inherits VehicleBase injection and the Initialize/Deinitialize
 * lifecycle. Current Rpm and Torque are methods, while the RPM limits are properties.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface IEngine : IVehiclePhysicsReliant, IComponent
    {

        void BlockFuelFlow(bool isBlocked);

        void SetFuelRatio(float ratio);

        float Rpm();

        float IdleRpm{ get; }

        float MinRpm{ get; }

        float MaxRpm { get; }

        float Torque();

        bool IsStalled();

        bool IsWorking();
    }
}
