// Stand-in for Vehicle Physics Pro's VehiclePhysics.VPWheelCollider: a wheel of the vehicle; plain
// data, its angular position (radians) is set and read back.
using UnityEngine;

namespace VehiclePhysics
{
    public class VPWheelCollider : MonoBehaviour
    {
        public float angularPosition;
    }
}
