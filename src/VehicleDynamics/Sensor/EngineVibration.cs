using System;
using UnityEngine;

namespace VehicleDynamics.Sensor
{
    /// <summary>
    /// The engine's shake felt in the cabin: the engine's rpm over maxRpm while it works (0 when it
    /// does not), scaled by intesityModifier, clamped to 0..1 and shaped by intesityNonLinearBias.
    /// </summary>
    [Serializable]
    public class EngineVibration : ISensor, IVehiclePhysicsReliant
    {
        public float maxRpm = 3000f;
        public float intesityModifier = 1f;
        [Range(0f, 1f)]
        public float intesityNonLinearBias = 0f;

        [HideInInspector]
        public float rawVibration;
        [HideInInspector]
        public float normalizedVibration;

        private VehiclePhysics.VehicleBase vehicle;

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase)
        {
            vehicle = vehiclebase;
        }

        public void Sample()
        {
            rawVibration = Utils.IsEngineWorking(vehicle) ? Utils.EngineRpm(vehicle) / maxRpm : 0f;
            normalizedVibration = SensorMath.NonLinear(rawVibration * intesityModifier, intesityNonLinearBias);
        }
    }
}
