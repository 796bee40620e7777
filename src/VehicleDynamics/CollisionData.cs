using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// What a vehicle collision reports: the collider it touched last.
    /// </summary>
    public class CollisionData
    {
        public Collider LastContactedCollider;
    }
}
