/*
 * Each Sample turns the vehicle's speed into several forms: absolute metres per second, km/h, a
 * fraction of the maximum speed, and velocity in the vehicle's local axes. It also keeps a running
 * mean speed that only takes in samples while the vehicle is not off. SetVehiclePhysics must run
 * before Sample, because it supplies the vehicle, its rigidbody, the maximum speed and the mean
 * accumulator.
 */
using System;
using UnityEngine;

namespace VehicleDynamics.Sensor
{
    [Serializable]
    public class Speedometer : ISensor, IVehiclePhysicsReliant
    {
        ///<summary>These settings will be ignore if they could be gotten from vehicle</summary>
        [Header("These settings will be ignore if they could be gotten from vehicle")]
        public float defaultMaxSpeedKmH = 50f;
        private VehiclePhysics.VehicleBase vehicle;
        [HideInInspector]
        public float speed;
        [HideInInspector]
        public float meanSpeed;
        [HideInInspector]
        public float speedKmPerHour;
        [HideInInspector]
        public float meanSpeedKmPerHour;
        [HideInInspector]
        public float speedNormalized;
        [HideInInspector]
        public Vector3 localVelocity;
        private float maxSpeed = 38.88889f;
        private TinyMean mean;

        private Rigidbody rb;

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase)
        {
            vehicle = vehiclebase;
            rb = vehiclebase.cachedRigidbody;
            // Dividing the km/h result by 3.6 gives metres per second. For example, 50 km/h
            // becomes about 13.89 m/s, so speedNormalized reaches 1 at that speed.
            maxSpeed = Utils.MaxSpeedInKmPerHour(vehicle, defaultMaxSpeedKmH) / 3.6f;
            mean = new TinyMean();
        }

        public void Sample()
        {
            speed = Mathf.Abs(Utils.SpeedInMeterPerSecond(vehicle));
            if (!Utils.IsOff(vehicle))
            {
                mean.Add(speed);
                // While the vehicle is off, meanSpeed keeps its last value and the current speed
                // does not enter the mean.
                meanSpeed = mean.Mean;
            }
            speedKmPerHour = speed * 3.6f;
            meanSpeedKmPerHour = meanSpeed * 3.6f;
            // There is no clamp, so speedNormalized goes above 1 when the vehicle is faster than
            // maxSpeed.
            speedNormalized = speed / maxSpeed;
            localVelocity = vehicle.transform.InverseTransformDirection(rb.velocity);
        }
    }
}
