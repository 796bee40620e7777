using System;
using UnityEngine;

namespace VehicleDynamics.Sensor
{
    /// <summary>
    /// The vehicle's acceleration in its own axes (x lateral, y vertical, z longitudinal), from the
    /// change of the rigidbody's velocity between samples (so a turn's centripetal acceleration
    /// counts), optionally smoothed; normalised per axis
    /// by maxAcceleration to -1..1.
    /// </summary>
    [Serializable]
    public class Accelerometer : ISensor, IVehiclePhysicsReliant
    {
        public Vector3 maxAcceleration = new Vector3(5f, 5f, 5f);
        public bool doFilterNoise = true;
        public Vector3Smoothing noiseFilter = new Vector3Smoothing();

        [HideInInspector]
        public Vector3 rawAcceleration;
        [HideInInspector]
        public Vector3 normalizedAcceleration;

        private VehiclePhysics.VehicleBase vehicle;
        private Rigidbody rb;
        private Vector3 lastVelocity;

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase)
        {
            vehicle = vehiclebase;
            rb = vehiclebase.cachedRigidbody;
            lastVelocity = Velocity();
            noiseFilter.Init();
        }

        public void Sample()
        {
            var velocity = Velocity();
            var acceleration = Time.deltaTime > 0f ? (velocity - lastVelocity) / Time.deltaTime : Vector3.zero;
            acceleration = vehicle.transform.InverseTransformDirection(acceleration);
            lastVelocity = velocity;

            rawAcceleration = doFilterNoise ? noiseFilter.Smooth(acceleration) : acceleration;
            normalizedAcceleration = new Vector3(
                Mathf.Clamp(rawAcceleration.x / maxAcceleration.x, -1f, 1f),
                Mathf.Clamp(rawAcceleration.y / maxAcceleration.y, -1f, 1f),
                Mathf.Clamp(rawAcceleration.z / maxAcceleration.z, -1f, 1f));
        }

        private Vector3 Velocity()
        {
            return rb != null ? rb.velocity : Vector3.zero;
        }
    }
}
