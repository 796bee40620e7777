/*
 * Turns two button presses into changes of the rider's state through the vehicle's IFallOff, found
 * once in Init. The fall-off button acts only while the rider is up, and the get-up button only
 * while the rider is down.
 */
using System;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// For rewired input: the rider falls off, or gets up again, when its button goes down.
    /// </summary>
    [Serializable]
    public class FallOffInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int fallOff = (int)Training.Input.RewiredActions.FallOff;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int getUp = (int)Training.Input.RewiredActions.GetUp;

        private IFallOff fallOffController;

        public override void Init(Vehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);
            fallOffController = v.GetInteriorComponent<IFallOff>();
        }

        public override void Update()
        {
            if (IsButtonDown(fallOff) && !fallOffController.IsFallOff)
            {
                fallOffController.FallOff();
            }
            // IsFallOff is read again here. If FallOff sets it at once and both buttons go down in
            // the same frame, the rider falls and gets up within that frame.
            if (IsButtonDown(getUp) && fallOffController.IsFallOff)
            {
                fallOffController.GetUp();
            }
        }
    }
}
