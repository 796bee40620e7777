/*
 * Detects speeding above a fixed limit. Init takes the main vehicle's rigidbody. Each frame,
 * Update compares its speed in km/h with the serialized limit, feeds the result to a
 * FilteredSignalEdge and fires the infraction from OnHigh.
 */
using UnityEngine;
using Zenject;
using VehicleDynamics;

namespace TellaDor.Services.Infraction
{
    public class SettedSpeedLimitInfraction : InfractionMonobehaviour
    {
        /// <summary>
        /// Limit in km/h as a whole number, compared against the rigidbody's km/h speed.
        /// </summary>
        [SerializeField]
        private int speedLimit;
        private IVehicleService vehicleService;

        private IVehicleRigidbody vehicleRigidbody;
        private FilteredSignalEdge flankedSettedSpeedLimit;

        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            enabled = false;
            this.vehicleService = vehicleService;
        }

        public override void Init()
        {
            this.vehicleRigidbody = vehicleService.MainVehicle.Dynamics.VehicleRigidbody;

            flankedSettedSpeedLimit = new FilteredSignalEdge(0.1f, 0.1f);
            flankedSettedSpeedLimit.OnHigh += this.OnSettedSpeedLimitDetected;
            enabled = true;
            _initialized = true;
        }

        private void OnSettedSpeedLimitDetected()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            if (!_initialized) return;
            // Strict comparison: with a limit of 30, a speed of 30.0 passes and 30.1 is over.
            bool overSpeedLimit = vehicleRigidbody.SpeedInKilometersPerHour() > speedLimit;
            flankedSettedSpeedLimit.Update(overSpeedLimit);

        }

        public override bool IsInfringing()
        {
            return flankedSettedSpeedLimit != null && flankedSettedSpeedLimit.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
                flankedSettedSpeedLimit.OnHigh -= this.OnSettedSpeedLimitDetected;
            base.Dispose();
        }
    }

}
