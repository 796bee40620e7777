/*
 * Detects a mine operator within a set distance of the main vehicle. Each frame, Update asks the
 * vehicle's perception controller whether entities tagged MineOperator are around, and feeds the
 * answer to a FilteredSignalEdge. That filter's OnHigh event fires the infraction. The component
 * is not disabled on injection; Update just returns until Init sets _initialized.
 */
using UnityEngine;
using Zenject;
using VehicleDynamics;
using System.Collections.Generic;
using Perception;

namespace TellaDor.Services.Infraction
{
    public class OperatorsSecurityDistanceInfraction : InfractionMonobehaviour
    {
        /// <summary>
        /// Serialized distance passed as both distance arguments of the perception query.
        /// </summary>
        [SerializeField]
        private float SecurityDistance;
        private IVehicleService vehicleService;
        private IVehiclePerceptionController _vehiclePerception;
        private FilteredSignalEdge flankedOperatorsSecurityDistance;
        /// <summary>
        /// The same Vector2 is passed unchanged on every perception query.
        /// </summary>
        private Vector2 vector = new Vector2(0f, 180f);

        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
        }

        public override void Init()
        {
            _vehiclePerception = vehicleService.MainVehicle.PerceptionController;
            flankedOperatorsSecurityDistance = new FilteredSignalEdge(0.1f, 0.1f);
            flankedOperatorsSecurityDistance.OnHigh += this.OnOperatorsSecurityDistanceDetected;
            _initialized = true;
        }

        private void OnOperatorsSecurityDistanceDetected()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            if (!_initialized) return;
            // A new single-tag list is allocated on each frame's query.
            bool hasPersonAround = _vehiclePerception.HasEntitiesOfTypesAround(new List<Tags>() { Tags.MineOperator }, vector, SecurityDistance, SecurityDistance);
            flankedOperatorsSecurityDistance.Update(hasPersonAround);
        }

        public override bool IsInfringing()
        {
            return flankedOperatorsSecurityDistance != null && flankedOperatorsSecurityDistance.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
                flankedOperatorsSecurityDistance.OnHigh -= this.OnOperatorsSecurityDistanceDetected;
            base.Dispose();
        }
    }
}
