/*
 * PlayMaker action that sets an FsmBool to whether the main vehicle's gearbox reports gear 0,
 * evaluated on state entry and, with everyFrame, on each update. The gearbox is looked up through
 * the vehicle-ready subscription made at injection.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Zenject;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Return true if the current enganged gear is neutral")]
    public class IsNeutralGearActive : FsmStateAction
    {
        IGearbox gearboxController;

        public FsmBool NeutralGear;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame = false;

        public IsNeutralGearActive()
        {
        }

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            vehicleService.SubscribeVehicleReady(() => {
                gearboxController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IGearbox>();
                });
        }

        /// <summary>
        /// Code that runs on entering the state.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            DoGetNeutralGear();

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
            DoGetNeutralGear();
        }

        private void DoGetNeutralGear()
        {
            // Before the vehicle is ready there is no gearbox, so the bound value is left as it
            // was rather than set to false.
            if (gearboxController == null)
            {
                return;
            }

            // Gear 0 is taken as neutral; any other number, such as 1 or 3, gives false.
            NeutralGear.Value = gearboxController.Gear() == 0;
        }
    }
}
