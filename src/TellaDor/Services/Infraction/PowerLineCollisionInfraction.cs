/*
 * Detects power-line proximity reported by the vehicle's perception controller. Each frame, Update
 * reads HasPowerLineEntities and feeds it to a FilteredSignalEdge. That filter's OnHigh event
 * fires the infraction. The component stays enabled from the start, and Update returns early until
 * Init has set _initialized.
 */
using UnityEngine;
using Zenject;
using VehicleDynamics;
using Perception;

namespace TellaDor.Services.Infraction
{
    public class PowerLineCollisionInfraction : InfractionMonobehaviour
    {
        private IVehicleService vehicleService;
        private IVehiclePerceptionController _vehiclePerception;
        private FilteredSignalEdge flankedPowerLineCollision;
        /// <summary>
        /// Set but never passed to any query in this class.
        /// </summary>
        private Vector2 vector = new Vector2(0f, 180f);

        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
        }

        public override void Init()
        {
            _vehiclePerception = vehicleService.MainVehicle.PerceptionController;
            flankedPowerLineCollision = new FilteredSignalEdge(0.1f, 0.1f);
            flankedPowerLineCollision.OnHigh += this.OnPowerLineCollisionDetected;
            _initialized = true;
        }

        private void OnPowerLineCollisionDetected()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            if (!_initialized) return;
            // The perception controller decides what counts as a power line; this class only
            // forwards its flag.
            bool isPowerLine = _vehiclePerception.HasPowerLineEntities;
            flankedPowerLineCollision.Update(isPowerLine);
        }
        

        public override bool IsInfringing()
        {
            return flankedPowerLineCollision != null && flankedPowerLineCollision.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
                flankedPowerLineCollision.OnHigh -= this.OnPowerLineCollisionDetected;
            base.Dispose();
        }
    }
}
