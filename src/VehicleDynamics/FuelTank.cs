/*
 * Fuel tank for a vehicle with an engine: rate, speed and on state come from Utils applied to the
 * assigned VehicleBase. FixedUpdate runs only once SetVehicle re-enables it.
 */
using UnityEngine;
using Zenject;

namespace VehicleDynamics
{
    public class FuelTank : BaseFuelTank, IVehicleReliant
    {
        VehiclePhysics.VehicleBase vehicle;
        IEngine engine;

        protected override void Init()
        {
            // Off until SetVehicle, since vehicle and engine are null until then.
            enabled = false;
        }

        protected override float GetMinSpeed()
        {
            return 3;
        }

        protected override float GetFuelRateFromVehicle()
        {
            return Utils.GetEngineFuelRate(vehicle);
        }

        protected override void SetFuelFlowToVehicle()
        {
            // An empty tank gives the engine a ratio of 0, and any other level gives 1.
            var ratio = Mathf.Approximately(FillRate, 0) ? 0.0f : 1.0f;
            engine.SetFuelRatio(ratio);
        }

        protected override float GetVehicleSpeed()
        {
            return Utils.SpeedInMeterPerSecond(vehicle);
        }

        protected override bool IsVehicleOn()
        {
            return !Utils.IsOff(vehicle);
        }

        public void SetVehicle(Vehicle v)
        {
            vehicle = v.VehicleBase;
            engine = v.GetInteriorComponent<IEngine>();
            enabled = true;
        }
    }
}
