/*
 * Each frame reads four fork axes and one button from the input service and hands them to the
 * vehicle's IFork, which Init finds once among its interior components. The axes go through on
 * every frame. The tines' pointer lights take the button's held state, so they go off on the first
 * frame after the button is released.
 */
using System;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// For rewired input: the forklift's fork (lift, tilt, side and forward shift axes, and the
    /// tines' pointer lights while their button is held).
    /// </summary>
    [Serializable]
    public class ForkInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int liftAxis = (int)Training.Input.RewiredActions.ForkLift;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int tiltAxis = (int)Training.Input.RewiredActions.ForkTilt;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int sideShiftAxis = (int)Training.Input.RewiredActions.ForkSideShift;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int forwardShiftAxis = (int)Training.Input.RewiredActions.ForkForwardShift;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int tinesPoints = (int)Training.Input.RewiredActions.ForkTinesPoints;

        private IFork fork;

        public override void Init(Vehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);
            fork = v.GetInteriorComponent<IFork>();
        }

        public override void Update()
        {
            fork.SetLiftInput(inputService.GetAxis(liftAxis));
            fork.SetTiltInput(inputService.GetAxis(tiltAxis));
            fork.SetSideShifter(inputService.GetAxis(sideShiftAxis));
            fork.SetForwardShifter(inputService.GetAxis(forwardShiftAxis));
            // IsButton gives the held state rather than the press, unlike the IsButtonDown checks
            // of the gear and fall-off modules. This setter therefore receives false on every
            // frame the button is up.
            fork.SetTinesPoint(IsButton(tinesPoints));
        }
    }
}
