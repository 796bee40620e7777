/*
 * Module that turns Rewired button presses into cargo changes: load percentage presets, plus
 * front/center/back, left/center/right and up/down/center positions. Init fetches the vehicle's
 * ICargo and builds a table from each action id to a closure that calls the matching ICargo
 * setter. Update then checks the fourteen mapped ids each frame and runs the closure for every one
 * whose button went down. Nothing is polled while the vehicle has no ICargo, and readiness here
 * depends on the cargo alone.
 */
using System;
using System.Collections.Generic;
using Training.Input;
using UnityEngine;

namespace VehicleDynamics.Input
{
    using RewiredActions = Training.Input.RewiredActions;

    /// <summary>
    /// For rewired input
    /// </summary>
    [Serializable]
    public class CargoInput : BaseInputModule
    {
        private ICargo cargo;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int weight0 = (int)RewiredActions.Payload0;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int weight25 = (int)RewiredActions.Payload25;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int weight50 = (int)RewiredActions.Payload50;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int weight75 = (int)RewiredActions.Payload75;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int weight100 = (int)RewiredActions.Payload100;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int cargoLongitudinalFront = (int)RewiredActions.CargoLongitudinalFront;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int cargoLongitudinalCenter = (int)RewiredActions.CargoLongitudinalCenter;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int cargoLongitudinalBack = (int)RewiredActions.CargoLongitudinalBack;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int cargoLateralLeft = (int)RewiredActions.CargoLateralLeft;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int cargoLateralRight = (int)RewiredActions.CargoLateralRight;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int cargoLateralCenter = (int)RewiredActions.CargoLateralCenter;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int cargoVerticalUp = (int)RewiredActions.CargoVerticalUp;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int cargoVerticalDown = (int)RewiredActions.CargoVerticalDown;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int cargoVerticalCenter = (int)RewiredActions.CargoVerticalCenter;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int viscosityLow = (int)RewiredActions.SetViscosityLow;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int viscosityMid = (int)RewiredActions.SetViscosityMid;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int viscosityHigh = (int)RewiredActions.SetViscosityHigh;

        /// <summary>
        /// Keyed by action id, so every mapped id must be distinct: Dictionary.Add throws an
        /// ArgumentException if two fields hold the same id, and again if InitDict runs a second
        /// time on the same instance.
        /// </summary>
        Dictionary<int, Action> onPressedActions = new Dictionary<int, Action>();

        public override void Init(Vehicle v, TellaDor.Services.IInputService inputService)
        {
            // Fetched before base.Init; the closures read the cargo field when they run, not when
            // they are built.
            cargo = v.GetInteriorComponent<ICargo>();
            InitDict();
            base.Init(v, inputService);
        }

        private void InitDict()
        {
            // Load presets are fractions of full load, from 0 for empty to 1 for full.
            onPressedActions.Add(weight0, () => cargo.SetLoadPercentage(0f));
            onPressedActions.Add(weight25, () => cargo.SetLoadPercentage(0.25f));
            onPressedActions.Add(weight50, () => cargo.SetLoadPercentage(0.5f));
            onPressedActions.Add(weight75, () => cargo.SetLoadPercentage(0.75f));
            onPressedActions.Add(weight100, () => cargo.SetLoadPercentage(1f));
            // Front, up and right map to Superior; back, down and left map to Inferior; each
            // center option maps to Middle.
            onPressedActions.Add(cargoLongitudinalFront, () => cargo.SetLongitudinalPosition(Cargo.LoadPosition.Superior));
            onPressedActions.Add(cargoLongitudinalCenter, () => cargo.SetLongitudinalPosition(Cargo.LoadPosition.Middle));
            onPressedActions.Add(cargoLongitudinalBack, () => cargo.SetLongitudinalPosition(Cargo.LoadPosition.Inferior));
            onPressedActions.Add(cargoLateralLeft, () => cargo.SetLateralPosition(Cargo.LoadPosition.Inferior));
            onPressedActions.Add(cargoLateralRight, () => cargo.SetLateralPosition(Cargo.LoadPosition.Superior));
            onPressedActions.Add(cargoLateralCenter, () => cargo.SetLateralPosition(Cargo.LoadPosition.Middle));
            onPressedActions.Add(cargoVerticalUp, () => cargo.SetVerticalPosition(Cargo.LoadPosition.Superior));
            onPressedActions.Add(cargoVerticalDown, () => cargo.SetVerticalPosition(Cargo.LoadPosition.Inferior));
            onPressedActions.Add(cargoVerticalCenter, () => cargo.SetVerticalPosition(Cargo.LoadPosition.Middle));
        }

        public override void Update()
        {
            // Skips all polling while cargo is null, so a vehicle without an ICargo ignores these
            // buttons.
            if (cargo != null)
            {
                SetWeight();
            }
        }

        /// <summary>
        /// The checks run in this order every frame, so if two options of the same group go down in
        /// the same frame the later one wins; for example, pressing the 25% and 75% buttons
        /// together leaves 0.75.
        /// </summary>
        private void SetWeight()
        {
            CheckWeightInput(weight0);
            CheckWeightInput(weight25);
            CheckWeightInput(weight50);
            CheckWeightInput(weight75);
            CheckWeightInput(weight100);

            CheckWeightInput(cargoLongitudinalFront);
            CheckWeightInput(cargoLongitudinalCenter);
            CheckWeightInput(cargoLongitudinalBack);

            CheckWeightInput(cargoLateralLeft);
            CheckWeightInput(cargoLateralRight);
            CheckWeightInput(cargoLateralCenter);

            CheckWeightInput(cargoVerticalUp);
            CheckWeightInput(cargoVerticalDown);
            CheckWeightInput(cargoVerticalCenter);

        }

        /// <summary>
        /// Runs the closure mapped to actionId only in the frame its button goes down; every id
        /// passed in from SetWeight has an entry in the table.
        /// </summary>
        private void CheckWeightInput(int actionId)
        {
            if (!IsButtonDown(actionId))
            {
                return;
            }
            onPressedActions[actionId]();
        }

        /// <summary>
        /// Overrides the base check so readiness depends only on the cargo component, not on the
        /// VehicleBase or the input service; once true it stays cached.
        /// </summary>
        public override bool IsReady()
        {
            if (!isReady)
            {
                isReady = ObjectUtil.IsNotNull(cargo) && ObjectUtil.IsNotNull(cargo);
            }
            return isReady;
        }
    }
}
