/*
 * Stores whether the user vehicle's static info classifies it as a bus into the IsBus FSM bool,
 * once on enter or every frame when everyFrame is set. The injected vehicle service is queried on
 * each call.
 */
using TellaDor.Services;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [HutongGames.PlayMaker.ActionCategory("User Vehicle")]
    [HutongGames.PlayMaker.Tooltip("Check if truck-bus-minibus doors are open or not")]
    public class IsABus : HutongGames.PlayMaker.FsmStateAction
    {
        IVehicleService vehicleService;

        public HutongGames.PlayMaker.FsmBool IsBus;


        [HutongGames.PlayMaker.Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            DoGetIsABus();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetIsABus();
        }

        private void DoGetIsABus()
        {
            // Until the service is ready the write is skipped, and IsBus keeps its previous value.
            if (ObjectUtil.IsNotNull(vehicleService) && vehicleService.IsServiceReady)
            {
                IsBus.Value = vehicleService.StaticInfo.IsBus();
            }
        }
    }
}
