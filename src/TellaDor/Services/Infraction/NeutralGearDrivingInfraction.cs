/*
 * Detects driving in neutral with the engine running. Init resolves the main vehicle, its gearbox
 * and its engine. Each frame, Update checks speed against the public threshold, the gear and the
 * engine state. It feeds the combined result to a FilteredSignalEdge whose OnHigh event fires the
 * infraction.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{

    public class NeutralGearDrivingInfraction : InfractionMonobehaviour
    {
        /// <summary>
        /// Speed threshold in metres per second, set on the component; the comparison is strict, so
        /// a threshold of 0.5 ignores a vehicle moving at exactly 0.5.
        /// </summary>
        public float SpeedInMetersPerSec;
        private IGearbox gearbox;
        private IVehicle vehicle;
        private IEngine engine;
        private IVehicleService vehicleService;
        private FilteredSignalEdge flankedNeutralGearDriving;

        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            enabled = false;
            this.vehicleService = vehicleService;
        }

        public override void Init()
        {
            this.vehicle = vehicleService.MainVehicle.Dynamics;
            this.gearbox = vehicle.GetInteriorComponent<IGearbox>();
            this.engine = vehicle.GetInteriorComponent<IEngine>();

            // Both filter arguments here are 1f, where most other infractions in this namespace
            // pass 0.1f.
            flankedNeutralGearDriving = new FilteredSignalEdge(1f, 1f);
            flankedNeutralGearDriving.OnHigh += this.OnNeutralGearDrivingDetected;

            enabled = true;
            _initialized = true;
        }

        private void OnNeutralGearDrivingDetected()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            if (!_initialized) return;

            bool isMoving = vehicle.VehicleRigidbody.SpeedInMeterPerSecond() > SpeedInMetersPerSec;
            bool isNeutralGear = gearbox.Gear() == GEAR._NEUTRAL;
            bool isWorking = engine.IsWorking();
            // All three must hold; coasting in neutral with the engine off, for example, never
            // counts.
            bool neutralGearDriving = isWorking && isMoving && isNeutralGear;
            flankedNeutralGearDriving.Update(neutralGearDriving);
        }

        public override bool IsInfringing()
        {
            return flankedNeutralGearDriving != null && flankedNeutralGearDriving.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
                flankedNeutralGearDriving.OnHigh -= this.OnNeutralGearDrivingDetected;
            base.Dispose();
        }
    }
}
