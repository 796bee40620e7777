/*
 * Maneuver contract: a float input, the raw force as a scalar and the resulting force as a vector.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface IManeuver
    {
        float Input { get; }

        float RawForce { get; }

        Vector3 ResultForce { get; }
        
        void SetInput(float input);
    }
}
