/*
 * Stores the user vehicle's speed in km/h, taken from its rigidbody, into speedInKmPerHour, once
 * on enter or every frame. The vehicle reference is captured when the vehicle service signals
 * readiness.
 */
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
    [HutongGames.PlayMaker.ActionCategory("User Vehicle")]
    [HutongGames.PlayMaker.Tooltip("Gets the Speed in kilometers per hour of the User Vehicle and store it in a Float Variable")]
    public class GetSpeed : HutongGames.PlayMaker.FsmStateAction
    {

        private IVehicle query;

        public HutongGames.PlayMaker.FsmFloat speedInKmPerHour;


        [HutongGames.PlayMaker.Tooltip("Repeat every frame.")]
        public bool everyFrame;



        [Zenject.Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            vehicleService.SubscribeVehicleReady(()=>
            {
                query = vehicleService.MainVehicle.Dynamics;
            });
        }


        public override void OnEnter()
        {
            base.OnEnter();

            DoGetSpeed();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetSpeed();
        }

        private void DoGetSpeed()
        {
            // Writes 0 until that callback has run, so a missing vehicle reads the same as one at
            // rest.
            speedInKmPerHour.Value = query != null ? query.VehicleRigidbody.SpeedInKilometersPerHour(): 0;
        }
    }
}
