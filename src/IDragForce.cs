/*
 * Read-only view of one drag force: local velocity and force, magnitude, area, world centroid,
 * angle of attack and occlusion.
 */
using UnityEngine;

public interface IDragForce
{
    Vector3 LocalVelocity { get; }
    Vector3 LocalForce { get; }
    float ForceMagnitude { get; }
    float Area { get; }
    Vector3 WorldCentroid { get; }
    Vector3 AngleOfAttack { get; }
    bool HasOcclusion { get; }
}
