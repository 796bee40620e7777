/*
 * Adds up how long the engine has been working by adding each frame's delta time in Sample. It
 * exposes the total as seconds, minutes and an hours:minutes string. SetVehiclePhysics resets the
 * total to zero.
 */
using System;
using UnityEngine;

namespace VehicleDynamics.Sensor
{
    [Serializable]
    public class TimeMeter : ISensor, IVehiclePhysicsReliant
    {
        private VehiclePhysics.VehicleBase vehicle;

        [HideInInspector]
        public float time;
        [HideInInspector]
        public float timeInMinutes;
        [HideInInspector]
        public string timeHhMm = string.Empty;

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase)
        {
            vehicle = vehiclebase;
            SetTime(0);
        }

        public void Sample()
        {
            if (!Utils.IsEngineWorking(vehicle))
                return;
            SetTime(time + Time.deltaTime);
        }

        private void SetTime(float newTime)
        {
            time = newTime;
            timeInMinutes = time / 60f;
            TimeSpan ts = TimeSpan.FromSeconds(time);
            // TimeSpan.Hours is only the hours component, so it wraps at 24. For example, 90000 s
            // (25 h) shows as 01:00.
            timeHhMm = string.Format("{0:D2}:{1:D2}", ts.Hours, ts.Minutes);
        }
    }
}
