/*
 * Vehicle contract: readiness, theoretical braking distance and top speed. It gives access to the
 * transform, rigidbody, size and wheel parts, and looks up interior components by type.
 */
using VehiclePhysics;

namespace VehicleDynamics
{
    public interface IVehicle : IVehiclePhysicsReliant
    {
        bool IsReady();

        float TheoricalBrakingDistanceInMeters();

        float MaxSpeedInKilometersPerHour();

        VehicleBase VehicleBase { get; }

        IVehicleTransform VehicleTransform { get; }

        IVehicleRigidbody VehicleRigidbody { get; }

        IVehicleSizeQuery VehicleSizeQuery { get; }

        IWheels Wheels { get; }

        T GetInteriorComponent<T>();

        bool HasInteriorComponent<T>();

        bool TryGetInteriorComponent<T>(out T component);
    }
}
