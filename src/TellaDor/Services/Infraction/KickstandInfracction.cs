/*
 * Detects ignition turned on while the kickstand is mounted. Init looks up the kickstand and
 * ignition controller and builds a FilteredSignalEdge. Each frame, Update feeds the combined
 * condition to the filter, and its OnHigh event fires the infraction. Injection disables the
 * component until Init decides whether it can run.
 */
using UnityEngine;
using Zenject;
using VehicleDynamics;

namespace TellaDor.Services.Infraction
{
    public class KickstandInfracction : InfractionMonobehaviour
    {
        private IKickstand kickstand;
        private IIgnitionController ignitionController;
        private IVehicleService vehicleService;
        private FilteredSignalEdge flankedIgnitionWithKickstand;

        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            enabled = false;
        }

        public override void Init()
        {
            this.kickstand = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IKickstand>();
            this.ignitionController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IIgnitionController>();
            // With no kickstand component the component stays disabled, so Unity never calls
            // Update and kickstand is never dereferenced, even though _initialized is still set.
            this.enabled = kickstand != null;

            flankedIgnitionWithKickstand = new FilteredSignalEdge(0.1f, 0.1f);
            flankedIgnitionWithKickstand.OnHigh += OnIgnitionWithKickstandDetected;
            _initialized = true;
        }

        private void OnIgnitionWithKickstandDetected()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            if (!_initialized) return;

            // True only while both hold, for example stand mounted and KeyStatus equal to Ignite;
            // any other key state gives false.
            bool kickstandAndIgnition = kickstand.IsMounted && ignitionController.KeyStatus ==  IgnitionState.Ignite;
            flankedIgnitionWithKickstand.Update(kickstandAndIgnition);
        }

        public override bool IsInfringing()
        {
            return flankedIgnitionWithKickstand != null && flankedIgnitionWithKickstand.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
                flankedIgnitionWithKickstand.OnHigh -= this.OnIgnitionWithKickstandDetected;
            base.Dispose();
        }
    }

}
