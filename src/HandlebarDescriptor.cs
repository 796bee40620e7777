using UnityEngine;

/// <summary>
/// The motorcycle's handlebar, which turns with the steering up to maxAngle degrees; the rear-view
/// mirrors hang from it.
/// </summary>
[DisallowMultipleComponent]
public class HandlebarDescriptor : BaseVehicleDescriptor
{
    public Transform handlebar;
    public float maxAngle = 30f;
}
