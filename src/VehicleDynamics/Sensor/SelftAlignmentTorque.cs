using System;
using UnityEngine;

namespace VehicleDynamics.Sensor
{
    /// <summary>
    /// The torque that pulls the steering wheel back to centre. The front tyres' lateral force
    /// follows the vehicle's lateral acceleration (weighted by weightIntensity) and acts at a
    /// trail given by the tyre's logical width: raw = lateral acceleration * weightIntensity *
    /// logicalTireWidth * forceIntensity. Normalised against one g, clamped to -1..1 and shaped by
    /// nonLinearBias.
    /// </summary>
    [Serializable]
    public class SelftAlignmentTorque : ISensor, IVehiclePhysicsReliant
    {
        private const float Gravity = 9.81f;

        public float logicalTireWidth = 1f;
        public float weightIntensity = 1f;
        [Range(0f, 1f)]
        public float nonLinearBias = 0f;
        public float forceIntensity = 1f;

        [HideInInspector]
        public float rawSelfAlignment;
        [HideInInspector]
        public float normalizedSelfAlignment;

        private VehiclePhysics.VehicleBase vehicle;
        private Rigidbody rb;
        private Vector3 lastVelocity;

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase)
        {
            vehicle = vehiclebase;
            rb = vehiclebase.cachedRigidbody;
            lastVelocity = Velocity();
        }

        public void Sample()
        {
            var velocity = Velocity();
            var acceleration = Time.deltaTime > 0f ? (velocity - lastVelocity) / Time.deltaTime : Vector3.zero;
            var lateralAcceleration = vehicle.transform.InverseTransformDirection(acceleration).x;
            lastVelocity = velocity;

            rawSelfAlignment = lateralAcceleration * weightIntensity * logicalTireWidth * forceIntensity;
            normalizedSelfAlignment = SensorMath.SignedNonLinear(Mathf.Clamp(rawSelfAlignment / Gravity, -1f, 1f), nonLinearBias);
        }

        private Vector3 Velocity()
        {
            return rb != null ? rb.velocity : Vector3.zero;
        }
    }
}
