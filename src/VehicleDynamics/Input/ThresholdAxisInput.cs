using System;
using UnityEngine;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// For rewired input: an axis written to the vehicle only once it passes the threshold (in
    /// either direction); below it the vehicle gets 0, so pedal noise around rest is not driven.
    /// </summary>
    [Serializable]
    public class ThresholdAxisInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int inputActionId;
        [ConstPopup(typeof(VehiclePhysics.InputData))]
        public int axisId;
        [Range(0f, 1f)]
        public float threshold = 0.05f;

        public override void FixedUpdate()
        {
            var axisRaw = inputService.GetAxis(inputActionId);
            var input = Mathf.Abs(axisRaw) < threshold ? 0 : Utils.Float2ODBII(axisRaw, 10000f);
            SetValue(axisId, input);
        }
    }
}
