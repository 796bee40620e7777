/*
 * Reports pressing the throttle in gear with the handbrake on. After Init, each frame a working
 * engine, throttle above 0.05, a gear other than 0 and the handbrake form one flag. That flag goes
 * to an edge filter built with times 0.1 and 0.1, whose OnHigh fires the event.
 */
using TellaDor.Services.Infraction;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class DrivingWithHandbrakeInfraction : InfractionMonobehaviour
    {
        private IGearbox gearbox;
        private IVehicleInput input;
        private IEngine engine;
        private IVehicleService vehicleService;
        private FilteredSignalEdge flankedDrivingWithHandbrake;

        [Inject]
        private void Inject(IVehicleService vehicleService)
        {
            // Disabled until Init has fetched the gearbox, input and engine that Update reads.
            this.enabled = false;
            this.vehicleService = vehicleService;
        }

        public override void Init()
        {
            var vehicle = this.vehicleService.MainVehicle.Dynamics;
            this.gearbox = vehicle.GetInteriorComponent<IGearbox>();
            this.input = vehicle.GetInteriorComponent<IVehicleInput>();
            this.engine = vehicle.GetInteriorComponent<IEngine>();
            this.flankedDrivingWithHandbrake = new FilteredSignalEdge(0.1f, 0.1f);
            this.flankedDrivingWithHandbrake.OnHigh += this.OnDrivingWithHandbrakeDetected;
            this.enabled = true;

            _initialized = true;
        }

        private void OnDrivingWithHandbrakeDetected()
        {
            FireInfractionEvent();
        }

        private void Update()
        {
            if (!_initialized) { return; }
            bool isThrottle = this.input.Throttle() > 0.05f;
            // Every gear value except 0 counts.
            bool isGear = this.gearbox.Gear() != 0;
            bool isHandbrake = this.input.IsHandbrake();
            bool isEngWorking = this.engine.IsWorking();
            bool isEvent = isEngWorking && isThrottle && isGear && isHandbrake;
            this.flankedDrivingWithHandbrake.Update(isEvent);
        }

        override public bool IsInfringing()
        {
            // False before Init; afterwards the filter's RawSignal.
            return this.flankedDrivingWithHandbrake != null && this.flankedDrivingWithHandbrake.RawSignal;
        }

        public override void Dispose()
        {
            // Only Init attaches the handler.
            if (this._initialized)
            {
                this.flankedDrivingWithHandbrake.OnHigh -= this.OnDrivingWithHandbrakeDetected;
            }
            base.Dispose();
        }
    }
}
