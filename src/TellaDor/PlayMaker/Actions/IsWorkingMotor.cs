/*
 * PlayMaker action that copies the main vehicle engine's working state into an FsmBool on state
 * entry and, with everyFrame, on every update. It uses the engine component resolved when the
 * vehicle becomes ready.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Zenject;
using VehicleDynamics;


namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("is the motor working")]

    public class IsWorkingMotor : FsmStateAction
    {

        private IVehicleService vehicleService;

        private IEngine engine;

        public FsmBool IsWorking;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame = false;

        public IsWorkingMotor()
        {
        }

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            // The lambda captures the injected service, so the engine lookup runs only once the
            // main vehicle exists.
            vehicleService.SubscribeVehicleReady(() => {
                engine = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
                });
        }

        /// <summary>
        /// Code that runs on entering the state.
        /// </summary>
        public override void OnEnter()
        {
            Working();

            if (!everyFrame)
            {
                Finish();
            }
        }

        /// <summary>
        ///  Code that runs every frame.
        /// </summary>
        public override void OnUpdate()
        {
            Working();
        }

        private void Working()
        {
            // Until the engine is cached and the service is ready, the bound value is not written
            // and keeps whatever it held.
            if (ObjectUtil.IsNotNull(engine) && vehicleService.IsServiceReady)
            {
                IsWorking.Value = engine.IsWorking();
            }

        }

    }
}
