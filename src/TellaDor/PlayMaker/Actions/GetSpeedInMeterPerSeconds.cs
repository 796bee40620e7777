/*
 * Stores the user vehicle's rigidbody speed in metres per second into the speedInKmPerHour FSM
 * float, once on enter or every frame. The vehicle reference is captured when the vehicle service
 * signals readiness.
 */
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
    [HutongGames.PlayMaker.ActionCategory("User Vehicle")]
    [HutongGames.PlayMaker.Tooltip("Gets the Speed in meter per seconds of the User Vehicle and store it in a Float Variable")]
    public class GetSpeedInMeterPerSeconds : HutongGames.PlayMaker.FsmStateAction
    {
        private IVehicle query;

        /// <summary>
        /// Receives metres per second, as read in DoGetSpeed.
        /// </summary>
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
            // Writes 0 until the vehicle is ready, the same value as a vehicle at rest.
            speedInKmPerHour.Value =  query != null? query.VehicleRigidbody.SpeedInMeterPerSecond(): 0f;
        }
    }
}
