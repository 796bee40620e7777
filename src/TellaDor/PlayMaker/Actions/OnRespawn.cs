/*
 * PlayMaker action that sends the Transition event whenever the vehicle service raises
 * OnCompletedSpawn while this state is active. The handler is attached on entry and detached on
 * exit, and eventasigned prevents a second subscription.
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
    [Tooltip("Send an event if the vehicle is respawned")]
    public class OnRespawn : FsmStateAction
    {
        public FsmEvent Transition;
        bool eventasigned;
        private IVehicleService vehicleService;

        public OnRespawn()
        {
            // Nothing			
        }

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            // Only the service is stored; the spawn event is on the service itself, so there is no
            // wait for the vehicle to be ready.
            this.vehicleService = vehicleService;
        }

        public override void OnEnter()
        {

            if(ObjectUtil.IsNotNull(vehicleService) && !eventasigned)
            {
                vehicleService.OnCompletedSpawn += ActiveEvent;
                eventasigned = true;
            }

        }

        public override void OnExit()
        {
            if(ObjectUtil.IsNotNull(vehicleService) && eventasigned)
            {
                vehicleService.OnCompletedSpawn -= ActiveEvent;
                eventasigned = false;
            }
        }

        private void ActiveEvent()
        {
            // Nothing is sent when no event is configured or no FSM is attached.
            if(Transition != null && Fsm != null)
            {
                Fsm.Event(Transition);
            }
        }
    }
}
