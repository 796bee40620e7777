using System;
using UnityEngine;

namespace VehicleDynamics.Sensor
{
    /// <summary>
    /// The brake pedal's pulse while the ABS acts: the brake pedal's travel while the vehicle's
    /// aids report the ABS engaged, else 0; scaled by intensityModifier and clamped to 0..1.
    /// </summary>
    [Serializable]
    public class AbsVibration : ISensor, IVehiclePhysicsReliant
    {
        public float intensityModifier = 1f;

        [HideInInspector]
        public float normalizedVibration;

        private VehiclePhysics.VehicleBase vehicle;
        private IAids aids;

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase)
        {
            vehicle = vehiclebase;
            var owner = vehiclebase.GetComponentInParent<IVehicle>();
            aids = owner != null ? owner.GetInteriorComponent<IAids>() : null;
        }

        public void Sample()
        {
            // The brake pedal as the brakes input writes it (input channel, scaled by 10000).
            var brake = vehicle.data.Get(VehiclePhysics.Channel.Input, 2) / 10000f;
            var raw = aids != null && aids.IsAbsEngaged ? brake : 0f;
            normalizedVibration = Mathf.Clamp01(raw * intensityModifier);
        }
    }
}
