/*
 * Module that feeds the brake axis into data slot 2 and the handbrake axis into slot 3 on every
 * physics step. Each frame it also updates the retarder in slot 8 from a list of fixed positions
 * and from increase/decrease buttons.
 */
using System;
using UnityEngine;
using Rewired;
using System.Collections.Generic;
using Training.Input;
using Zenject;

namespace VehicleDynamics.Input
{
    using RewiredActions = Training.Input.RewiredActions;

    /// <summary>
    /// For rewired input
    /// </summary>
    [Serializable]
    public class BrakesInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int brakeAxis = (int)Training.Input.RewiredActions.Brakes;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int handBrakeAxis = (int)Training.Input.RewiredActions.Parkbrake;

        public List<InputToValue> retarderPositions;

        public override void FixedUpdate()
        {
            SetBrake();
            SetHandbrake();
        }

        /// <summary>
        /// The retarder's button-down checks run per frame here, unlike the axes, which are read in
        /// FixedUpdate.
        /// </summary>
        public override void Update()
        {
            SetRetarder();
        }

        public void SetBrakeToMaximun()
        {
            // Uses the same scale of 10000 as the axis brake input.
            SetValue(2, Utils.Float2ODBII(1f, 10000f));
        }

        protected virtual void SetBrake()
        {
            SetAxisValue(brakeAxis, 2);
        }

        private void SetHandbrake()
        {
            SetAxisValue(handBrakeAxis, 3);
        }

        private void SetRetarder()
        {
            // A listed position is applied first, then the step buttons adjust the stored value by
            // one: with slot 8 at 2, pressing increase stores 3.
            SetListValue(retarderPositions, 8);
            if (IsButtonDown((int)RewiredActions.IncreaseRetarder))
            {
                SetValue(8, GetData(8) + 1);
            }
            if (IsButtonDown((int)RewiredActions.DecreaseRetarder))
            {
                SetValue(8, GetData(8) - 1);
            }
        }
    }
}
