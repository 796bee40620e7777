/*
 * Reports driving with the fork raised. After Init, each frame a lift of at least 0.045, movement
 * and a working engine form one flag. That flag goes to an edge filter built with times 1 and 1,
 * whose OnHigh fires the event.
 */
using TellaDor.Services.Infraction;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class DrivingWithForkRaisedInfraction : InfractionMonobehaviour
    {
        private IVehicle vehicle;
        private IEngine engine;
        private IFork fork;
        private IVehicle vehicleQuery;
        private IVehicleService vehicleService;
        private FilteredSignalEdge flankedDrivingWithForkRaised;

        [Inject]
        private void Inject(IVehicleService vehicleService)
        {
            // Disabled until Init has fetched the engine, fork and vehicle that Update reads.
            this.enabled = false;
            this.vehicleService = vehicleService;
        }

        public override void Init()
        {
            var vehicle = this.vehicle = this.vehicleService.MainVehicle.Dynamics;
            this.engine = vehicle.GetInteriorComponent<IEngine>();
            this.fork = vehicle.GetInteriorComponent<IFork>();

            // Same dynamics object as vehicle.
            this.vehicleQuery = this.vehicleService.MainVehicle.Dynamics;
            this.enabled = true;
            this.flankedDrivingWithForkRaised = new FilteredSignalEdge(1f, 1f);
            this.flankedDrivingWithForkRaised.OnHigh += this.OnDrivingWithForkRaisedDetected;
            _initialized = true;
        }

        private void OnDrivingWithForkRaisedDetected()
        {
            FireInfractionEvent();
        }

        private void Update()
        {
            if(!_initialized) { return; }
            // Any forward speed counts as driving, but reverse only below -2 km/h: 0.1 and -3
            // count, while 0 and -1 do not.
            bool isDriving = this.vehicleQuery.VehicleRigidbody.SpeedInKilometersPerHour() > 0 || this.vehicleQuery.VehicleRigidbody.SpeedInKilometersPerHour() < -2.0f;
            bool isForkRaised = this.fork.Lift >= 0.045f;
            bool isEngineWorking = this.engine.IsWorking();
            bool isEvent = isForkRaised && isDriving && isEngineWorking;
            this.flankedDrivingWithForkRaised.Update(isEvent);
        }

        override public bool IsInfringing()
        {
            // False before Init; afterwards the filter's RawSignal.
            return this.flankedDrivingWithForkRaised != null && this.flankedDrivingWithForkRaised.RawSignal;
        }

        public override void Dispose()
        {
            // Only Init attaches the handler.
            if (this._initialized)
            {
                this.flankedDrivingWithForkRaised.OnHigh -= this.OnDrivingWithForkRaisedDetected;
            }
            base.Dispose();
        }
    }
}
