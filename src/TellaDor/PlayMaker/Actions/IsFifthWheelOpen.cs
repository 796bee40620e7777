/*
 * PlayMaker action that writes whether the main vehicle's fifth wheel is uncoupled into an
 * FsmBool, once on entering the state or every frame when everyFrame is set. Injection subscribes
 * to vehicle readiness, and the ready callback caches the vehicle dynamics and their fifth-wheel
 * component. Until that callback has run, the result is false.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Zenject;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Get if the fifth wheel is open")]
public class IsFifthWheelOpen: FsmStateAction
{

        public FsmBool FifthWheelOpen;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame = false;

        private IVehicleService vehicleService;    
        IVehicle query;
        private IFifthWheel fifthWheel;
        private bool isbus;

        public IsFifthWheelOpen()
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
            fifthWheel = query.GetInteriorComponent<IFifthWheel>();
        }

        public override void OnEnter()
        {
            base.OnEnter();
            GetFifthWheelOpen();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            GetFifthWheelOpen();
        }

        private void GetFifthWheelOpen()
        {
            if(ObjectUtil.IsNotNull(query))
            {
                isbus = vehicleService.StaticInfo.IsBus();
                // Open means not coupled, and it is reported only for a vehicle with trailers that
                // is not a bus. Every other case, including a vehicle that is not ready yet,
                // yields false.
                if (vehicleService.HasTrailers && !isbus)
                {
                    FifthWheelOpen.Value = !fifthWheel.IsCoupled;
                }
                else
                {
                    FifthWheelOpen.Value = false;
                }
            }
            else
            {
                FifthWheelOpen.Value = false;
            }
        }
    }
}
