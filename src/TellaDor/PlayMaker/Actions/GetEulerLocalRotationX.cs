/*
 * Publishes the x component of the user vehicle sensor's raw rotation into eulerRotationX, once on
 * enter or every frame. The sensor component is fetched when the vehicle service signals that the
 * vehicle is ready, then cached for the per-frame read.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Sensor;
using Zenject;


namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [HutongGames.PlayMaker.Tooltip("Check the slope in degrees where the vehicle is positioned")]
    public class GetEulerLocalRotationX : FsmStateAction
    {
        private IVehicleService vehicleService;
        /// <summary>
        /// Null until the vehicle-ready callback runs, or afterwards if the vehicle has no sensor
        /// controller.
        /// </summary>
        private ISensorController vehicleSensor;

        [HutongGames.PlayMaker.Tooltip("Over 0 is Downhill. Under 0 is Uphill")]
        public FsmFloat eulerRotationX;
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
            vehicleSensor = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISensorController>();
        }

        public override void OnEnter()
        {
            base.OnEnter();

            DoGetEulerRotationX();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetEulerRotationX();
        }

        private void DoGetEulerRotationX()
        {
            // Both checks must pass, or the float keeps its previous value. Going by the tooltip,
            // a positive value means downhill.
            if (vehicleService.IsServiceReady && ObjectUtil.IsNotNull(vehicleSensor))
            {
                eulerRotationX.Value = vehicleSensor.RotationRaw.x;
            }
        }
    }
}
