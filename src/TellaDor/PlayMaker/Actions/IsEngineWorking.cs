/*
 * Stores whether the user vehicle's engine reports working into EngineWorking, once on enter or
 * every frame. The engine component is fetched in the vehicle-ready callback.
 */
using VehicleDynamics;


namespace TellaDor.PlayMaker.Actions
{
    [HutongGames.PlayMaker.ActionCategory("User Vehicle")]
    [HutongGames.PlayMaker.Tooltip("Get if the Engine is Working or Not")]
    public class IsEngineWorking : HutongGames.PlayMaker.FsmStateAction
    {
        public HutongGames.PlayMaker.FsmBool EngineWorking;

        private IEngine engine;

        [HutongGames.PlayMaker.Tooltip("Repeat every frame.")]
        public bool everyFrame;


        [Zenject.Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            vehicleService.SubscribeVehicleReady(()=>
            {
                engine = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
            });
        }

        public override void OnEnter()
        {
            base.OnEnter();

            DoGetWorking();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetWorking();
        }

        private void DoGetWorking()
        {
            // False before the vehicle is ready or when it has no engine component, so a missing
            // engine reads as stopped.
            EngineWorking.Value = engine != null? engine.IsWorking(): false;
        }
    }
}
