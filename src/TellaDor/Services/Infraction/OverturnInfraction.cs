/*
 * Detects a tilt of the vehicle past a configured limit. Init takes the main vehicle's sensor
 * controller. Each frame, Update tests the absolute x and z of its raw rotation, feeds the result
 * to a FilteredSignalEdge and fires the infraction from OnHigh.
 */
using UnityEngine;
using Zenject;
using VehicleDynamics;
using VehicleDynamics.Sensor;
namespace TellaDor.Services.Infraction
{
    public class OverturnInfraction : InfractionMonobehaviour
    {
        private IVehicleService vehicleService;
        private FilteredSignalEdge flankedOverturn;
        private ISensorController vehicleSensor;
        /// <summary>
        /// Limit that either rotation axis must reach, in the same units as RotationRaw.
        /// </summary>
        [SerializeField]
        private float inclinationForInfraction;

        [Inject]
        void Inject(IVehicleService vehicleService)
        {
			enabled = false;
            this.vehicleService = vehicleService;
        }

        public override void Init()
        {
            this.vehicleSensor = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISensorController>();

            flankedOverturn = new FilteredSignalEdge(0.1f, 0.1f);
            flankedOverturn.OnHigh += this.OnOverturnDetected;
            enabled = true;
            _initialized = true;
        }

        private void OnOverturnDetected()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            if (!_initialized) return;
            // Uses absolute values, so tilting either way counts. With a limit of 45, x = -50
            // gives 50 >= 45, which is true. The y component is ignored.
            bool InvalidInclination = Mathf.Abs(vehicleSensor.RotationRaw.x) >= inclinationForInfraction || Mathf.Abs(vehicleSensor.RotationRaw.z) >= inclinationForInfraction;
            flankedOverturn.Update(InvalidInclination);
            
        }

        public override bool IsInfringing()
        {
            return flankedOverturn != null && flankedOverturn.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
                flankedOverturn.OnHigh -= this.OnOverturnDetected;
            base.Dispose();
        }
    }

}
