/*
 * Reports whether the user vehicle's handbrake is engaged into the Active FSM bool, once on enter
 * or every frame when everyFrame is set. The vehicle and its input component are cached when the
 * vehicle service signals readiness, and the check reads the input component.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [HutongGames.PlayMaker.ActionCategory("User Vehicle")]
    [HutongGames.PlayMaker.Tooltip("is the motor working")]
    public class HandBrakeActive : HutongGames.PlayMaker.FsmStateAction
    {
        private IVehicleService vehicleService;

        IVehicle query;

        IVehicleInput vehicleInput;

        public HutongGames.PlayMaker.FsmBool Active;


        [HutongGames.PlayMaker.Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        private void OnVehicleReady()
        {
            query = vehicleService.MainVehicle.Dynamics;
            vehicleInput = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleInput>();
        }

        public override void OnEnter()
        {
            Working();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            Working();
        }

        private void Working()
        {
            // query serves only as a readiness check, and the value itself comes from
            // vehicleInput. While the vehicle or the service is not ready, Active keeps its
            // previous value.
            if (ObjectUtil.IsNotNull(query) && vehicleService.IsServiceReady)
            {
                Active.Value = vehicleInput.IsHandbrake();
            }
        }
    }
}
