/*
 * Reports revving in neutral. After Init, each frame a working engine, throttle above 0.05, gear 0
 * and no shift in progress form one flag. That flag goes to an edge filter built with times 0.1
 * and 0.1, whose OnHigh fires the event.
 */
using TellaDor.Services.Infraction;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class FreeAccelerationInfraction : InfractionMonobehaviour
    {
        private IGearbox gearbox;
        private IVehicleInput input;
        private IEngine engine;
        private IVehicleService vehicleService;
        private FilteredSignalEdge flankedFreeAcceleration;

        [Inject]
        private void Inject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            // Disabled until Init has fetched the parts that Update reads.
            this.enabled = false;
        }

        public override void Init()
        {
            IVehicle vehicle = this.vehicleService.MainVehicle.Dynamics;
            gearbox = vehicle.GetInteriorComponent<IGearbox>();
            input = vehicle.GetInteriorComponent<IVehicleInput>();
            engine = vehicle.GetInteriorComponent<IEngine>();
            flankedFreeAcceleration = new FilteredSignalEdge(0.1f, 0.1f);
            flankedFreeAcceleration.OnHigh += OnFreeAccelerationDetected;
            this.enabled = true;

            _initialized = true;
        }

        private void OnFreeAccelerationDetected()
        {
            FireInfractionEvent();
        }

        private void Update()
        {
            if (!_initialized) { return; }
            bool isThrottle = input.Throttle() > 0.05f;
            bool isNeutral = gearbox.Gear() == 0;
            // Samples taken while the gearbox reports shifting never count, even at gear 0.
            bool isShifting = gearbox.IsShifting();
            bool isEngWorking = engine.IsWorking();
            bool isEvent = isEngWorking && isThrottle && isNeutral && !isShifting;
            flankedFreeAcceleration.Update(isEvent);
        }

        override public bool IsInfringing()
        {
            // False before Init; afterwards the filter's RawSignal.
            return flankedFreeAcceleration != null && flankedFreeAcceleration.RawSignal;
        }

        public override void Dispose()
        {
            // Only Init attaches the handler.
            if (_initialized)
            {
                flankedFreeAcceleration.OnHigh -= OnFreeAccelerationDetected;
            }
            base.Dispose();
        }
    }
}
