using System;
using UnityEngine;

namespace VehicleDynamics.Sensor
{
    /// <summary>
    /// The ground's roughness felt through the wheels: the mean rate (per second) at which the
    /// wheels' suspension compression changes, scaled by intensityModifier, clamped to 0..1 and
    /// shaped by intesityNonLinearBias. A wheel off the ground adds nothing.
    /// </summary>
    [Serializable]
    public class GroundVibration : ISensor, IVehiclePhysicsReliant
    {
        public float intensityModifier = 1f;
        [Range(0f, 1f)]
        public float intesityNonLinearBias = 0f;

        [HideInInspector]
        public float rawVibration;
        [HideInInspector]
        public float normalizedVibration;

        private VehiclePhysics.VehicleBase vehicle;
        private float[] lastCompression;

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase)
        {
            vehicle = vehiclebase;
            lastCompression = new float[vehicle.wheelCount];
            for (int i = 0; i < vehicle.wheelCount; i++)
            {
                lastCompression[i] = vehicle.wheelState[i].suspensionCompression;
            }
        }

        public void Sample()
        {
            float sum = 0f;
            int count = Mathf.Min(vehicle.wheelCount, lastCompression.Length);
            for (int i = 0; i < count; i++)
            {
                var state = vehicle.wheelState[i];
                if (state.grounded && Time.deltaTime > 0f)
                {
                    sum += Mathf.Abs(state.suspensionCompression - lastCompression[i]) / Time.deltaTime;
                }
                lastCompression[i] = state.suspensionCompression;
            }
            rawVibration = count > 0 ? sum / count : 0f;
            normalizedVibration = SensorMath.NonLinear(rawVibration * intensityModifier, intesityNonLinearBias);
        }
    }
}
