/*
 * World position and forward and up directions, plus VehicleBase injection and the component
 * lifecycle.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface IVehicleTransform : IVehiclePhysicsReliant, IComponent
    {
        Vector3 Position { get; }

        Vector3 Forward { get; }

        Vector3 Up { get; }
    }
}
