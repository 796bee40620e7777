/*
 * Finds the lowest ground grip under the user vehicle's wheels and stores it in LeastRoadGrip,
 * once on enter or every frame. The vehicle is captured when the vehicle service signals
 * readiness.
 */
using UnityEngine;
using VehicleDynamics;


namespace TellaDor.PlayMaker.Actions
{
    [HutongGames.PlayMaker.ActionCategory("User Vehicle")]
    [HutongGames.PlayMaker.Tooltip("Gets the least of the road grips and store it in a Float Variable")]
    public class GetLeastRoadGrip : HutongGames.PlayMaker.FsmStateAction
    {
        private IVehicle query;

        public HutongGames.PlayMaker.FsmFloat LeastRoadGrip;


        [HutongGames.PlayMaker.Tooltip("Repeat every frame.")]
        public bool everyFrame;


        [Zenject.Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            vehicleService.SubscribeVehicleReady(() =>
            {
                query = vehicleService.MainVehicle.Dynamics;
            });
        }

        public override void OnEnter()
        {
            DoGetGrip();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetGrip();
        }

        private void DoGetGrip()
        {
            // Starting at 1.0 caps the result at 1: a wheel with no ground material, or one that
            // is not grounded, counts as 1.0, and grips above 1.0 cannot raise the result. Grips
            // of 0.8, airborne and 0.5 give 0.5, and a vehicle with no wheels gives 1.0.
            float leastGrip = 1.0f;

            // Nothing is written before the vehicle is ready.
            if (ObjectUtil.IsNull(query))
            {
                return;
            }

            foreach(var wheel in query.Wheels.WheelStates())
            {
                float grip = 1.0f;
                if (ObjectUtil.IsNotNull(wheel.groundMaterial) && wheel.grounded)
                {
                    grip = wheel.groundMaterial.grip;
                }
                leastGrip = (grip < leastGrip) ? grip : leastGrip;
            }

            LeastRoadGrip.Value = leastGrip;
        }
    }
}
