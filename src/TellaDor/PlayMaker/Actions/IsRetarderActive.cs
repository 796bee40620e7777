/*
 * PlayMaker action that writes whether the main vehicle's retarder is engaged into an FsmBool,
 * once on entering the state or every frame with everyFrame. The ready callback subscribed at
 * injection caches the vehicle dynamics and the input component that supplies the retarder
 * position.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Zenject;
using VehicleDynamics;


namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Check if the retarder of the vehicle is active")]
    public class IsRetarderActive : FsmStateAction
    {
        private IVehicleService vehicleService;
        IVehicle query;
        private IVehicleInput vehicleInput;

        public FsmBool retarderActive;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame = false;

        public IsRetarderActive()
        {
        }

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

        /// <summary>
        /// Code that runs on entering the state.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            DoGetRetarder();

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
            DoGetRetarder();
        }


        private void DoGetRetarder()
        {
            // Both service readiness and the cached dynamics are required; otherwise the bound
            // value keeps its previous contents. The input component is resolved in the same
            // callback as the dynamics.
            if(vehicleService.IsServiceReady && ObjectUtil.IsNotNull(query))
            {
                // Any non-zero retarder position counts as active; for example, position 2 gives
                // true and 0 gives false.
                retarderActive.Value = !(vehicleInput.RetarderPosition() == 0);
            }
        }
    }
}
