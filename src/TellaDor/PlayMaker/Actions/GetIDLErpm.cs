/*
 * Writes the user vehicle engine's IdleRpm into AngularSpeedInRpm, once on enter or every frame.
 * The engine is looked up when the vehicle becomes ready. The value comes from IdleRpm, not from
 * the engine's current Rpm().
 */
using UnityEngine;
using VehicleDynamics;


namespace TellaDor.PlayMaker.Actions
{
    [HutongGames.PlayMaker.ActionCategory("User Vehicle")]
    [HutongGames.PlayMaker.Tooltip("Gets the RPM")]
    public class GetIDLErpm : HutongGames.PlayMaker.FsmStateAction
    {

        private IEngine engine;

        public HutongGames.PlayMaker.FsmFloat AngularSpeedInRpm;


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

            DoGetRPM();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetRPM();
        }

        private void DoGetRPM()
        {
            // Writes 0 before the vehicle is ready, or when the vehicle has no engine component.
            AngularSpeedInRpm.Value = engine != null? engine.IdleRpm: 0;
        }
    }
}
