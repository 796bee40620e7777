/*
 * Module whose buttons either repair every breakdown at once or toggle single breakdowns on the
 * BaseBreakdownController found on the vehicle.
 */
using System;
using Training.Input;
using UnityEngine;
using VehicleDynamics.Breakdown;

namespace VehicleDynamics.Input
{
    using RewiredActions = Training.Input.RewiredActions;

    [Serializable]
    public class BreakdownInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int repairAll = (int)RewiredActions.RepairAllBrakedowns;
        private BaseBreakdownController breakdownController;

        public System.Collections.Generic.List<Element> breakdownList;

        public override void Init(Vehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);
            breakdownController = v.GetComponent<BaseBreakdownController>();
        }

        public override void Update()
        {
            if (IsButtonDown(repairAll))
            {
                breakdownController.RepairAll();
            }

            // Unlike SetListValue there is no break, so every listed breakdown whose button went
            // down this frame is toggled, after any repair-all from the same frame.
            foreach (var e in breakdownList)
            {
                if (IsButtonDown(e.actionId))
                {
                    breakdownController.Toogle(e.breakdownId);
                }
            }
        }

        [System.Serializable]
        public class Element
        {
            [Rewired.ActionIdProperty(typeof(RewiredActions))]
            public int actionId;
            /// <summary>
            /// Id of the breakdown toggled when actionId goes down.
            /// </summary>
            public Id breakdownId;
        }
    }
}
