/*
 * PlayMaker action that fires the configured FSM event when the main vehicle's breakdown
 * controller raises OnBrokendown. It subscribes when the vehicle becomes ready and, if not already
 * subscribed, again on state entry, then unsubscribes on exit. eventasigned tracks whether the
 * handler is currently attached, so it is not added twice.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Zenject;
using VehicleDynamics;
using VehicleDynamics.Breakdown;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Send an event if the vehicle suffers a BreakDown")]
    public class OnBreakDown : FsmStateAction
    {
        [Tooltip("event that will be launch if the vehicle suffer a breakdown")]
        public FsmEvent Transition;

        bool eventasigned;

        private IVehicleService vehicleService;

        public OnBreakDown()
        {
            // Nothing			
        }
		
        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
		}

        private void OnVehicleReady()
		{
			// Set together with the subscription, so a later OnEnter skips adding the same handler
			// again.
			eventasigned = true;
			vehicleService.MainVehicle.BreakdownController.OnBrokendown += ActiveEvent;
		}

		public override void OnEnter()
		{
            if(ObjectUtil.IsNotNull(vehicleService) && ObjectUtil.IsNotNull(vehicleService.MainVehicle) && ObjectUtil.IsNotNull(vehicleService.MainVehicle.BreakdownController) && !eventasigned)
            {
                vehicleService.MainVehicle.BreakdownController.OnBrokendown += ActiveEvent;
                eventasigned = true;
            }

		}

		public override void OnExit()
		{
            // Detaches only when attached, so leaving the state leaves no handler behind; the next
            // OnEnter reattaches it.
            if(ObjectUtil.IsNotNull(vehicleService) && ObjectUtil.IsNotNull(vehicleService.MainVehicle) && ObjectUtil.IsNotNull(vehicleService.MainVehicle.BreakdownController) && eventasigned)
            {
                vehicleService.MainVehicle.BreakdownController.OnBrokendown -= ActiveEvent;
                eventasigned = false;
            }
        }


        /// <summary>
        /// The breakdown details are ignored, and a null Transition means nothing is sent.
        /// </summary>
        private void ActiveEvent(Breakdown breakdown)
        {
            if(Transition != null)
				Fsm.Event(Transition);

        }


	}
}
