// Stand-in for the iTS traffic TSSimpleCar_Wheel: a traffic car's wheel with its suspension
// compression and the anti-roll bar force set on it; plain data, no physics.
using UnityEngine;

public class TSSimpleCar_Wheel : MonoBehaviour
{
    /// <summary>Suspension compression, 0 (extended) to 1 (compressed).</summary>
    public float compression;

    /// <summary>Force the anti-roll bar puts on the wheel.</summary>
    public float AntiRollBarForce { get; set; }
}
