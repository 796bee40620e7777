/*
 * Reports whether any breakdown of the user vehicle is active into BrokenDown, once on enter or
 * every frame. The breakdown controller is cached from the main vehicle when the vehicle service
 * signals readiness.
 */
using System.Linq;
using VehicleDynamics.Breakdown;


namespace TellaDor.PlayMaker.Actions
{
    [HutongGames.PlayMaker.ActionCategory("User Vehicle")]
    [HutongGames.PlayMaker.Tooltip("Get if the vehicle is under a breakdown")]
    public class IsBrokenDown : HutongGames.PlayMaker.FsmStateAction
    {
        public HutongGames.PlayMaker.FsmBool BrokenDown;

        private IBreakdownController BreakdownController;


        [HutongGames.PlayMaker.Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Zenject.Inject]
        public void PostInject(VehicleDynamics.IVehicleService vehicleService)
        {
            vehicleService.SubscribeVehicleReady(()=>
            {
                BreakdownController = vehicleService.MainVehicle.BreakdownController;
            });
        }

        public override void OnEnter()
        {
            base.OnEnter();

            DoGetBreakDown();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetBreakDown();
        }

        private void DoGetBreakDown()
        {
            // Any breakdown with IsBrokenDown set gives true. An empty list, or a controller that
            // is not yet cached, gives false.
            BrokenDown.Value = BreakdownController != null? BreakdownController.GetBrokendowns().Any(bd=> bd.IsBrokenDown) : false;
        }
    }
}
