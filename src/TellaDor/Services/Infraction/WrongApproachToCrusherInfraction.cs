/*
 * Flags a vehicle that is still moving just after it comes within range of a crusher.
 * ApproachedForward runs a three-phase state machine. It first polls perception for a crusher,
 * then checks speed once on the following frame, then keeps polling until the crusher is out of
 * range. Update feeds hasInfringed to a FilteredSignalEdge whose OnHigh event fires the
 * infraction.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using VehicleDynamics;
using Perception;

namespace TellaDor.Services.Infraction
{
    public class WrongApproachToCrusherInfraction : InfractionMonobehaviour
    {
        /// <summary>
        /// Serialized range passed as both distance arguments of the crusher query.
        /// </summary>
        [SerializeField]
        private float approachDistance;
        private IVehicleService vehicleService;
        private IVehiclePerceptionController _vehiclePerception;
        private IVehicleRigidbody vehicleRigidbody;
        private FilteredSignalEdge flankedWrongApproachToCrusher;
        /// <summary>
        /// State of the machine: whether a crusher is in range, whether speed was checked for this
        /// approach, and its outcome.
        /// </summary>
        private bool hasApproached = false;
        private bool direccionChecked = false;
        private bool hasInfringed = false;
        private Vector2 vector = new Vector2(0f, 180f);
        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
	        enabled = false;
        }

        public override void Init()
        {
            this.vehicleRigidbody = vehicleService.MainVehicle.Dynamics.VehicleRigidbody;
            _vehiclePerception = vehicleService.MainVehicle.PerceptionController;
            flankedWrongApproachToCrusher = new FilteredSignalEdge(0.1f, 0.1f);
            flankedWrongApproachToCrusher.OnHigh += this.OnflankedWrongApproachToCrusherDetected;
            enabled = true;
            _initialized = true;
        }

        private void OnflankedWrongApproachToCrusherDetected()
        {
            FireInfractionEvent();
        }

        private void ApproachedForward()
        {
            if (!hasApproached)
            {
                // In phase one, each frame without a crusher in range also clears the previous
                // outcome, so hasInfringed drops one frame after leaving range.
                hasApproached = _vehiclePerception.HasEntitiesOfTypesAround(new List<Tags>() { Tags.MineCrusher }, vector, approachDistance, approachDistance);
                direccionChecked = false;
                hasInfringed = false;
            } 
            else if (hasApproached && !direccionChecked)
            {
                // Phase two runs once, on the frame after the crusher is detected.
                direccionChecked = true;
                // Any speed above zero counts, so only a full stop at that frame passes.
                if (vehicleRigidbody.SpeedInMeterPerSecond() > 0f)
                {
                    hasInfringed = true;
                }
                else
                {
                    hasInfringed = false;
                }               
            }
            else if(hasApproached && direccionChecked)
            {
                // In phase three, hasInfringed stays as decided until the crusher leaves range.
                // Example: frame 1 detects it, frame 2 sees 0.3 m/s and sets hasInfringed, and it
                // stays true until a frame finds no crusher. The frame after that clears it.
                hasApproached = _vehiclePerception.HasEntitiesOfTypesAround(new List<Tags>() { Tags.MineCrusher }, vector, approachDistance, approachDistance);
            }
        }


        void Update()
        {
            if(!_initialized) return;

            ApproachedForward();
            bool wrongApproach = hasInfringed;
            // The filter sees the held outcome on every frame, not just the frame it was decided.
            flankedWrongApproachToCrusher.Update(wrongApproach);
        }

        public override bool IsInfringing()
        {
            return flankedWrongApproachToCrusher != null && flankedWrongApproachToCrusher.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
                flankedWrongApproachToCrusher.OnHigh -= this.OnflankedWrongApproachToCrusherDetected;
            base.Dispose();
        }
    }
}
