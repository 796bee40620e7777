/*
 * Detects the vehicle parked with its bucket still raised. Init resolves the main vehicle's input,
 * dumper and rigidbody. Each frame, Update derives a parked state from the handbrake and low
 * speed, and combines it with the dump position. It feeds that result to a FilteredSignalEdge
 * whose OnHigh event fires the infraction.
 */
using UnityEngine;
using Zenject;
using VehicleDynamics;

namespace TellaDor.Services.Infraction
{
    public class ParkWithBucketRaisedInfraction : InfractionMonobehaviour
    {

        private IVehicle vehicle;
        private IVehicleInput input;
        private IDumper dumper;
        private IVehicleRigidbody vehicleRB;
        private IVehicleService vehicleService;
        private FilteredSignalEdge flankedParkWithBucketRaised;

        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            enabled = false;
            this.vehicleService = vehicleService;
        }

        public override void Init()
        {
            vehicle = vehicleService.MainVehicle.Dynamics;
            input = vehicle.GetInteriorComponent<IVehicleInput>();
            dumper = vehicle.GetInteriorComponent<IDumper>();
            vehicleRB = vehicle.VehicleRigidbody;
            enabled = true;

            flankedParkWithBucketRaised = new FilteredSignalEdge(0.1f, 0.1f);
            flankedParkWithBucketRaised.OnHigh += this.OnParkWithBucketRaisedDetected;
            _initialized = true;
        }

        private void OnParkWithBucketRaisedDetected()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            if (!_initialized) return;
            // At or below 1 m/s counts as stopped, so a slow creep still qualifies.
            bool isStopped = vehicleRB.SpeedInMeterPerSecond() <= 1f;
            // Parking needs the handbrake as well as low speed; stopping without it does not
            // count.
            bool parkingMechanism = input.IsHandbrake() && isStopped;
            // Any dump position from 0.05 upward counts as raised.
            bool raisedBucket = dumper.DumpPosition >= 0.05f;
            // Example: handbrake on, speed 0.8 and DumpPosition 0.1 give true; lowering the bucket
            // to 0.02 turns it false.
            bool parkWithBucketRaised = raisedBucket && parkingMechanism;
            flankedParkWithBucketRaised.Update(parkWithBucketRaised);
        }

        public override bool IsInfringing()
        {
            return flankedParkWithBucketRaised != null && flankedParkWithBucketRaised.RawSignal;
        }
        public override void Dispose()
        {
            if (_initialized)
                flankedParkWithBucketRaised.OnHigh -= this.OnParkWithBucketRaisedDetected;
            base.Dispose();
        }
    }

}
