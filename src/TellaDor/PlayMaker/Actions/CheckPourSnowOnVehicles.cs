/*
 * Sends sendInfractionEvent when the snowplow blade is cutting snow and perception finds a vehicle
 * stopped on the road or a parked vehicle within reach of the snow thrown by the blades. Each
 * update waits for the snowplow and the deformable surface environment, and re-arms reporting when
 * the blade is not cutting. Otherwise it reads the left and right throwing distances and queries
 * perception with them and SnowDisplacementAngle. Perception and the snowplow are fetched in the
 * vehicle-ready callback registered by PostInject.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Perception;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using TellaDor.Services;
using System.Collections.Generic;
using TellaDor.Services.EnvironmentService;

namespace TellaDor.PlayMaker.Actions{
    /// <summary>
    /// Gets feedback when the main vehicle is pouring snow over other vehicles.
    /// </summary>
    [ActionCategory("Snowplow Infractions")]
    [Tooltip("Gets feedback when snow is poured on vehicles")]
    public class CheckPourSnowOnVehicles : FsmStateAction
    {
        /// <summary>
        /// Where to send the event.
        /// </summary>
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        /// <summary>
        /// Snow displacement angle.
        /// </summary>
        [Tooltip("Snow displacement angle.")]
        public FsmVector2 SnowDisplacementAngle;

        /// <summary>
        /// Negligible Hdif.
        /// </summary>
        [Tooltip("Negligible Hdif.")]
        public float negligibleHDif;



        /// <summary>
        /// The event to send when there is a infraction.
        /// </summary>
        [Tooltip("The event to send when there is a infraction.")]
        [RequiredField]
        public FsmEvent sendInfractionEvent;

        /// <summary>
        /// Time needed to confirm that snow is not being removed.
        /// </summary>
        [Tooltip("Time needed to confirm that snow is not being removed.")]
        public float confirmationTime;

        IVehiclePerceptionController _vehiclePerception;
        IVehicleService _vehicleService;
        IEnvironmentComponents _environmentComponents;
        ISnowPlow _snowPlow;

        /// <summary>
        /// Throwing distances of the blades, refreshed on every update before the perception query.
        /// </summary>
        float _LeftSnowDisplacement, _RightSnowDisplacement;

        /// <summary>
        /// _reportedAvailable limits the event to one per stretch with vehicles in range. The other
        /// two fields hold the drop-timer state used by IsShovelLowerThanTheSnow.
        /// </summary>
        bool _reportedAvailable;
        bool _saveAffectedHeight;
        float _possibleFalsePositiveTime;

        [Inject]
        public void PostInject(IVehicleService vehicleService, IEnvironmentComponents environmentComponents)
        {
            this._vehicleService = vehicleService;
            this._environmentComponents = environmentComponents;
            _vehicleService.SubscribeVehicleReady (onServiceReady);
            _reportedAvailable = true;
        }


        void onServiceReady(){
            this._vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
            this._snowPlow = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISnowPlow>();
        }


        public override void OnEnter()
        {
            base.OnEnter();
        }

        public override void OnUpdate()
        {
            if(ObjectUtil.IsNull(_environmentComponents.DeformableSurfaceEnvironment) || ObjectUtil.IsNull(_snowPlow)){
                return;
            }

            // This is the first check, so the drop timer is updated on every frame once the
            // snowplow is ready.
            if (!IsShovelLowerThanTheSnow()) {
                _reportedAvailable = true;
                return;
            }

            // The distances must be read before the query below, which uses them.
            GetSnowBow();

            CheckTypeOfPerceivedEntityAndDistance();

        }

        void GetSnowBow()
        {
            _LeftSnowDisplacement = _snowPlow.LeftBlade.ThrowingDistance;
            _RightSnowDisplacement = _snowPlow.RightBlade.ThrowingDistance;              
        
        }

        bool IsShovelLowerThanTheSnow()
        {
            float affectedHeight = _snowPlow.LeftBlade.AffectedHeight;
            // The higher cut of the two blades is used.
            if (_snowPlow.RightBlade.AffectedHeight > affectedHeight)
                affectedHeight = _snowPlow.RightBlade.AffectedHeight;

            float value = 0;
            if (affectedHeight > 0) {
                _saveAffectedHeight = true;
            }

            // Records the time of each fall from a positive height to zero or below, once per
            // fall.
            if (_saveAffectedHeight && affectedHeight <= 0) {
                _possibleFalsePositiveTime = Time.time;
                _saveAffectedHeight = false;
            }

            // During the confirmationTime seconds after that fall, value stays 0, so with a
            // non-negative negligibleHDif no pour is considered. Example: with confirmationTime
            // 1.5 and a fall at t=30, the result is false until t passes 31.5, even if the blade
            // cuts again.
            if (Time.time - _possibleFalsePositiveTime > confirmationTime) {
                value = affectedHeight;
            }

            return value > negligibleHDif;
        }



        public override void OnExit()
        {
            base.OnExit();
        }

        void CheckTypeOfPerceivedEntityAndDistance()
        {

            // Passes the right distance before the left. A new tag list is allocated on each call,
            // and the tags limit hits to vehicles stopped on the road and parked vehicles.
            if (_vehiclePerception.HasEntitiesOfTypesAround(new List<Tags>(){Tags.VehicleStoppedOnRoad, Tags.ParkedVehicle}, SnowDisplacementAngle.Value,  _RightSnowDisplacement, _LeftSnowDisplacement)) {
                if (_reportedAvailable) {
                    Fsm.Event(eventTarget, sendInfractionEvent);
                    _reportedAvailable = false;
                }

            }
            else
            {
                // No vehicle in range re-arms reporting, so the next vehicle reached triggers a
                // fresh event.
                _reportedAvailable = true;
            }
                               
            
        }
    }
}
