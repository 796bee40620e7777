/*
 * Body contract giving speed in m/s or km/h, where 10 m/s equals 36 km/h, plus a collision event.
 */
using System;

namespace VehicleDynamics
{
    using UnityEngine;

    public interface IVehicleRigidbody : IComponent
    {
        float SpeedInMeterPerSecond();

        float SpeedInKilometersPerHour();

        event Action<CollisionData> OnVehicleCollision;
    }
}
