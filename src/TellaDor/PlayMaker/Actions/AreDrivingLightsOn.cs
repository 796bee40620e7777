/*
 * Reports whether the user vehicle's driving lights are on into the LightsOn FSM bool, once on
 * enter or every frame when everyFrame is set. Either dipped or full beam counts. Both injected
 * services are read directly on each check.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [HutongGames.PlayMaker.ActionCategory("User Vehicle")]
    [HutongGames.PlayMaker.Tooltip("Get the state of the lights")]
    public class AreDrivingLightsOn : FsmStateAction
    {
        IVehicleLightsController LightsController;
        IVehicleService vehicleService;

        public HutongGames.PlayMaker.FsmBool LightsOn;

        [HutongGames.PlayMaker.Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IVehicleLightsController LightsController, IVehicleService vehicleService)
        {
            this.LightsController = LightsController;
            this.vehicleService = vehicleService;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            GetLightsState();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            GetLightsState();
        }

        private void GetLightsState()
        {
            // Skipped while either service is missing or the vehicle service is not ready, which
            // leaves LightsOn at its previous value.
            if (ObjectUtil.IsNotNull(LightsController) && ObjectUtil.IsNotNull(vehicleService) && vehicleService.IsServiceReady)
            {
                // True if at least one of the two beams reports on; all other lights are ignored.
                LightsOn.Value = LightsController.GetLightStatus(VehicleLightsController.LightID.DippedBeam) || LightsController.GetLightStatus(VehicleLightsController.LightID.FullBeam);
            }
        }
    }
}
