/*
 * PlayMaker action that sends the Transition event when the driver changes gear on a manual
 * gearbox with the engine running. It records the gear on entering the state and compares the
 * current gear with that value on entry and, with everyFrame, on every update. The engine and
 * gearbox come from the vehicle-ready callback.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Zenject;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("User Vehicle")]
    [Tooltip("Send an event if the vehicle have")]

    public class OnGearChanged : FsmStateAction
	{
		public FsmEvent Transition;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame = false;

        int Gear;

        private IVehicleService vehicleService;

        IVehicle query;
        IEngine engine;
        IGearbox gearbox;

        public OnGearChanged()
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
            query = vehicleService.MainVehicle.Dynamics;
			engine = query.GetInteriorComponent<IEngine>();
			gearbox = query.GetInteriorComponent<IGearbox>();
		}

        public override void OnEnter()
        {
            if(ObjectUtil.IsNotNull(query) && vehicleService.IsServiceReady)
            {
                // The baseline is taken only here; if the vehicle is not ready, Gear keeps its
                // value from an earlier entry, or 0 at first.
                Gear = gearbox.Gear();
            }

            ActiveEvent();
            if (!everyFrame)
            {
                Finish();
            }

        }

        public override void OnUpdate()
        {
            ActiveEvent();
        }

        private void ActiveEvent()
        {
            // All conditions must hold. For example, entering in gear 2 and shifting to 3 on a
            // manual gearbox with a running engine sends the event, while an automatic gearbox
            // never does.
            if(Transition != null && (ObjectUtil.IsNotNull(query) && vehicleService.IsServiceReady) 
                                  && gearbox.Type() == VehiclePhysics.Gearbox.Type.Manual 
                                  && engine.IsWorking() 
                                  && Gear != gearbox.Gear())
            {
                Fsm.Event(Transition);
            }
        }
    }
}
