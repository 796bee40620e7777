/*
 * PlayMaker action that sets an FsmBool to true when the main vehicle's rigidbody reports a
 * collision while this state is active. It attaches the handler on entry, or on a later update if
 * the vehicle dynamics were not ready yet, and detaches it on exit.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Zenject;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Set true FsmBool when a Collision occurs")]
    public class OnCollision : FsmStateAction
    {
        public FsmBool Collision;
        bool assign;
        IVehicle query;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame = false;

        public OnCollision()
        {
            // Nothing			
        }

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            vehicleService.SubscribeVehicleReady(()=>{query = vehicleService.MainVehicle.Dynamics;});
        }

        public override void OnEnter()
        {
            if(ObjectUtil.IsNotNull(query))
            {
                query.VehicleRigidbody.OnVehicleCollision += AtCollision;
                assign = true;
            }
        }

        public override void OnUpdate()
        {
            // Covers a state entered before the vehicle-ready callback has set query; assign keeps
            // the handler from being added again on every frame.
            if(!assign && ObjectUtil.IsNotNull(query))
            {
                query.VehicleRigidbody.OnVehicleCollision += AtCollision;
                assign = true;
            }
        }

        public override void OnExit()
        {
            if(ObjectUtil.IsNotNull(query))
            {
                query.VehicleRigidbody.OnVehicleCollision -= AtCollision;
                assign = false;
            } 
        }


        /// <summary>
        /// The collision data is not inspected: any collision sets the flag, and this action never
        /// sets it back to false.
        /// </summary>
        private void AtCollision(CollisionData collisionData)
        {
            Collision.Value = true;
        }

	}
}
