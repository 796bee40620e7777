using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// The vehicle's body as a box set on it: its size (width, height, length) and centre, local to
    /// the vehicle's physics, whose pose places it in the world. The front and back are the centres
    /// of the box's front and back faces.
    /// </summary>
    public class VehicleSizeQuery : MonoBehaviour, IVehicleSizeQuery, IVehiclePhysicsReliant
    {
        [SerializeField] private Vector3 size = new Vector3(2.5f, 3.5f, 8f);
        [SerializeField] private Vector3 localCenter = new Vector3(0f, 1.75f, 0f);

        private VehicleBase vehicle;

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            vehicle = vehiclebase;
        }

        public Vector3 Size { get { return size; } }

        public Vector3 LocalCenter { get { return localCenter; } }

        public Vector3 LocalFrontPosition { get { return localCenter + Vector3.forward * size.z / 2f; } }

        public Vector3 LocalBackPosition { get { return localCenter - Vector3.forward * size.z / 2f; } }

        public float Width { get { return size.x; } }

        public float Length { get { return size.z; } }

        public float Height { get { return size.y; } }

        public Vector3 GetCenter()
        {
            return vehicle.transform.TransformPoint(localCenter);
        }

        /// <summary>
        /// The box's eight corners, each the centre plus or minus half the size on every axis.
        /// </summary>
        public Vector3[] GetWorldCorners()
        {
            Vector3 half = size / 2f;
            var corners = new Vector3[8];
            for (int i = 0; i < corners.Length; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                corners[i] = vehicle.transform.TransformPoint(localCenter + corner);
            }
            return corners;
        }
    }
}
