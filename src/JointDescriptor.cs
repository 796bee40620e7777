/*
 * Marks a joint point on a vehicle and whether it sits at the front or behind.
 */
using UnityEngine;

public class JointDescriptor : BaseVehicleDescriptor
{
    [NotNull] public Transform jointPosition;
    public Position pos;

    public enum Position
    {
        Front,
        Behind,
    }
}
