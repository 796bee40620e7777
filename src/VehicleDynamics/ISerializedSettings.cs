/*
 * Settings bundle holding an asymmetric drag coefficient vector and cargo settings.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface ISerializedSettings
    {
        Vector3 AsimetricDragCoefficient { get; }

        Cargo.Settings CargoSettings { get; }
    }

}
