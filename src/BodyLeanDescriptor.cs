using UnityEngine;

/// <summary>
/// The rider's body, which leans with the motorcycle's lean input up to bodyMaxLean degrees.
/// </summary>
[DisallowMultipleComponent]
public class BodyLeanDescriptor : BaseVehicleDescriptor
{
    public Transform body;
    public float bodyMaxLean = 20f;
}
