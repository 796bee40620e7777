/*
 * Fuel tank for a vehicle driven by an ignition controller rather than an engine. Its rate is a
 * fixed value per ignition state with Perlin noise added, and an empty tank turns the key off and
 * blocks ignition. Init maps the three serialized rates to Off, Drive and Ignite.
 */
using System.Collections.Generic;
using static ComplexNoise;
using UnityEngine;
using Zenject;

namespace VehicleDynamics
{
    public class NoEngineFuelTank : BaseFuelTank, IVehicleReliant
    {
        IIgnitionController ignitionController;
        VehiclePhysics.VehicleBase vehicle;

        [SerializeField]
        private float offFuelRate;
        [SerializeField]
        private float driveFuelRate;
        [SerializeField]
        private float igniteFuelRate;
        [SerializeField]
        private Perlin noiseGenerator;

        private Dictionary<IgnitionState, float> ignitionStateToFuelRate;

        protected override void Init()
        {
            ignitionStateToFuelRate = new Dictionary<IgnitionState, float>();
            ignitionStateToFuelRate[IgnitionState.Off] = offFuelRate;
            ignitionStateToFuelRate[IgnitionState.Drive] = driveFuelRate;
            ignitionStateToFuelRate[IgnitionState.Ignite] = igniteFuelRate;
        }

        protected override float GetMinSpeed()
        {
            return 0.5f;
        }

        protected override float GetFuelRateFromVehicle()
        {
            // A status outside those three keys throws KeyNotFoundException.
            var fuelRate = ignitionStateToFuelRate[ignitionController.Status];
            fuelRate = AddNoise(fuelRate);
            return fuelRate;
        }

        private float AddNoise(float fuelRate)
        {
            noiseGenerator.amplitude = fuelRate * 0.1f;
            noiseGenerator.Update(Time.time);

            // Amplitude is 10% of the rate, and half of it is subtracted: a rate of 2 gives
            // amplitude 0.2, and a value of 0.15 gives 2 + 0.05 = 2.05.
            var noise = noiseGenerator.value - 0.5f * noiseGenerator.amplitude;
            fuelRate += noise;
            return fuelRate;
        }

        protected override void SetFuelFlowToVehicle()
        {
            // Block state is written every step, so refilling above zero unblocks on the next
            // step, while an empty tank forces Off on each step.
            var blocked = Mathf.Approximately(FillRate, 0);

            if (blocked)
            {
                ignitionController.SetKeyStatus(IgnitionState.Off);
            }

            ignitionController.SetBlocked(blocked);
        }

        protected override float GetVehicleSpeed()
        {
            return Utils.SpeedInMeterPerSecond(vehicle);
        }

        protected override bool IsVehicleOn()
        {
            // Any state other than Off counts as on.
            return ignitionController.Status != IgnitionState.Off;
        }

        public void SetVehicle(Vehicle v)
        {
            vehicle = v.VehicleBase;
            ignitionController = v.GetInteriorComponent<IIgnitionController>();
        }
    }
}
