/*
 * Reports driving with the dump body raised. After Init, each frame throttle above 0.05, a dump
 * position of at least 0.05 and a working engine form one flag. That flag goes to an edge filter
 * built with times 1 and 1, whose OnHigh fires the event.
 */
using TellaDor.Services.Infraction;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class DrivingWithBucketRaisedInfraction : InfractionMonobehaviour
    {
        private IVehicle vehicle;
        private IEngine engine;
        private IVehicleInput input;
        private IDumper dumper;
        private IVehicleService vehicleService;
        private FilteredSignalEdge flankedDrivingWithBucketRaised;

        [Inject]
        private void Inject(IVehicleService vehicleService)
        {
            // Kept disabled from injection until Init has fetched the input, engine and dumper
            // that Update reads.
            this.enabled = false;
            this.vehicleService = vehicleService;
        }

        public override void Init()
        {
         
            var vehicle = this.vehicle = this.vehicleService.MainVehicle.Dynamics;
            this.input = vehicle.GetInteriorComponent<IVehicleInput>();
            this.engine = vehicle.GetInteriorComponent<IEngine>();
            this.dumper = vehicle.GetInteriorComponent<IDumper>();

            this.enabled = true;

            this.flankedDrivingWithBucketRaised = new FilteredSignalEdge(1f, 1f);
            this.flankedDrivingWithBucketRaised.OnHigh += this.OnDrivingWithBucketRaisedDetected;

            _initialized = true;
        }

        private void OnDrivingWithBucketRaisedDetected()
        {
            FireInfractionEvent();
        }

        private void Update()
        {
            if (!_initialized) { return; }
            bool isThrottle = this.input.Throttle() > 0.05f;
            // A dump position of 0.05 counts as raised and 0.04 does not; throttle must be
            // strictly above 0.05.
            bool isDumping = this.dumper.DumpPosition >= 0.05f;
            bool isEngineWorking = this.engine.IsWorking();
            bool isEvent = isDumping && isThrottle && isEngineWorking;
            this.flankedDrivingWithBucketRaised.Update(isEvent);
        }

        override public bool IsInfringing()
        {
            // False before Init; afterwards the filter's RawSignal.
            return this.flankedDrivingWithBucketRaised != null && this.flankedDrivingWithBucketRaised.RawSignal;
        }

        public override void Dispose()
        {
            // The handler is only attached once Init has run.
            if (this._initialized)
            {
                this.flankedDrivingWithBucketRaised.OnHigh -= this.OnDrivingWithBucketRaisedDetected;
            }
            base.Dispose();
        }
    }
}
