/*
 * PlayMaker action that sets an FsmBool when the main vehicle's engine stalls after having been
 * running, checked on state entry and, with everyFrame, on each update. The ready callback caches
 * the dynamics plus their input, gearbox and engine components. enginewasworking carries the
 * engine's running state from one evaluation to the next.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Zenject;
using VehicleDynamics;


namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Get if the motor have been stalled for any reason")]

    public class IsStalledMotor : FsmStateAction
    {

        private IVehicleService vehicleService;

        private IVehicle vehicle;
        IVehicleInput vehicleInput;
        IGearbox gearboxController;
        IEngine engineController;

        public FsmBool IsStalled;

        bool enginewasworking;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame = false;

        public IsStalledMotor()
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
            vehicle = vehicleService.MainVehicle.Dynamics;
			vehicleInput = vehicle.GetInteriorComponent<IVehicleInput>();
			gearboxController = vehicle.GetInteriorComponent<IGearbox>();
			engineController = vehicle.GetInteriorComponent<IEngine>();
		}

        /// <summary>
        /// Code that runs on entering the state.
        /// </summary>
        public override void OnEnter()
        {
            // Clearing the flag makes the first evaluation after entry report false, so a stall
            // can only be detected on a later frame when everyFrame is set.
            enginewasworking = false;
            DoGetStalled();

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
            DoGetStalled();
        }

        private void DoGetStalled()
        {
            if (ObjectUtil.IsNotNull(vehicle) && vehicleService.IsServiceReady)
            {
                if (enginewasworking)
                {

                    // A stall counts only if the engine was working at the last evaluation, now
                    // reports stalled, the key state is not 1 and a gear other than 0 is engaged.
                    // For example, working on one frame, then stalled in gear 2 with key state 0
                    // on the next, gives true.
                    IsStalled.Value = ((engineController.IsStalled()
						&& (vehicleInput.KeyState() != 1))
						&& (gearboxController.Gear() != 0));
					
				}
				else
				{
					IsStalled.Value = false;
				}

				// Recorded after the check, so the next frame compares against this frame's state.
				enginewasworking = engineController.IsWorking();
			}
		}
	}
}
