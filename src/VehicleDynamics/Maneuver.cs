using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// The rider's push on a motorcycle at walking speed: the input (-1 back to 1 forward) times the
    /// maximum force, along the vehicle's forward, added to its rigidbody each physics step. Above
    /// the maximum speed the rider no longer pushes.
    /// </summary>
    public class Maneuver : MonoBehaviour, IManeuver, IVehiclePhysicsReliant
    {
        [SerializeField] private float maxForce = 1500f;
        [SerializeField] private float maxSpeedInMeterPerSecond = 5f / 3.6f;

        private VehicleBase vehicle;

        public float Input { get; private set; }

        public float RawForce
        {
            get { return Mathf.Abs(vehicle.speed) < maxSpeedInMeterPerSecond ? Input * maxForce : 0f; }
        }

        public Vector3 ResultForce
        {
            get { return vehicle.transform.forward * RawForce; }
        }

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            vehicle = vehiclebase;
        }

        public void SetInput(float input)
        {
            Input = Mathf.Clamp(input, -1f, 1f);
        }

        private void FixedUpdate()
        {
            if (vehicle != null)
            {
                vehicle.cachedRigidbody.AddForce(ResultForce);
            }
        }
    }
}
