/*
 * On every physics step, writes the lean axis straight into the LeanInput property of the
 * vehicle's IMotorcycleLean, which Init finds once among its interior components. No other state
 * is kept.
 */
using System;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// For rewired input: the rider's lean on a motorcycle.
    /// </summary>
    [Serializable]
    public class LeanInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int leanAxis = (int)Training.Input.RewiredActions.Lean;

        private IMotorcycleLean lean;

        public override void Init(Vehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);
            lean = v.GetInteriorComponent<IMotorcycleLean>();
        }

        public override void FixedUpdate()
        {
            // The value is assigned on every step, so a released axis replaces the previous lean
            // rather than leaving it held.
            lean.LeanInput = inputService.GetAxis(leanAxis);
        }
    }
}
