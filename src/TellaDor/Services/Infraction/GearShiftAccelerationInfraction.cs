/*
 * Detects throttle applied during a gear change while the engine runs. Init resolves the main
 * vehicle's gearbox, input and engine, and subscribes to a FilteredSignalEdge. Each frame, Update
 * combines three conditions into one boolean and feeds it to that filter, whose OnHigh event calls
 * FireInfractionEvent. Init must run before Update or IsInfringing report anything. Dispose
 * unsubscribes only after a completed Init.
 */
using UnityEngine;
using Zenject;
using VehicleDynamics;

namespace TellaDor.Services.Infraction
{
    public class GearShiftAccelerationInfraction : InfractionMonobehaviour
    {
        private IGearbox gearbox;
        private IVehicleInput input;
        private IEngine engine;
        private IVehicleService vehicleService;
        private FilteredSignalEdge flankedGearShiftAcceleration;

        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            // Keeps Unity from calling Update until Init has resolved the components and
            // re-enabled the component.
            enabled = false;
        }

        public override void Init()
        {
            IVehicle vehicle = vehicleService.MainVehicle.Dynamics;
            this.gearbox = vehicle.GetInteriorComponent<IGearbox>();
            this.input = vehicle.GetInteriorComponent<IVehicleInput>();
            this.engine = vehicle.GetInteriorComponent<IEngine>();

            flankedGearShiftAcceleration = new FilteredSignalEdge(0.05f, 0.1f);
            flankedGearShiftAcceleration.OnHigh += this.OnGearShiftAccelerationDetected;

            enabled = true;
            _initialized = true;
        }

        private void OnGearShiftAccelerationDetected()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            if (!_initialized) return;

            // Throttle must exceed 0.05, so slight pedal noise such as 0.03 does not count as
            // accelerating.
            bool doesAccelerate = input.Throttle() > 0.05f;
            bool isShifting = gearbox.IsShifting();
            bool isWorking = engine.IsWorking();
            bool gearShiftAcceleration = isWorking && doesAccelerate && isShifting;
            flankedGearShiftAcceleration.Update(gearShiftAcceleration);
        }

        public override bool IsInfringing()
        {
            // Before Init the filter is null, so this returns false rather than throwing.
            return flankedGearShiftAcceleration != null && flankedGearShiftAcceleration.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
                flankedGearShiftAcceleration.OnHigh -= this.OnGearShiftAccelerationDetected;
            base.Dispose();
        }
    }
}
