/*
 * On each physics step, copies one Rewired axis, scaled at 10000, into one VehiclePhysics input
 * slot.
 */
using System;
using UnityEngine;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class AxisInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int inputActionId;
        [ConstPopup(typeof(VehiclePhysics.InputData))]
        public int axisId;

        public override void FixedUpdate()
        {
            SetAxisValue(inputActionId, axisId);
        }
    }
}
