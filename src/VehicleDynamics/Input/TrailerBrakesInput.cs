/*
 * On every physics step, reads the trailer brake axis and passes it to SetTrailerBrake on the
 * vehicle's IVehicleInput, which Init finds once among its interior components. The lever's value
 * is sent on every step, whether or not it has moved.
 */
using System;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// For rewired input: the trailer brake lever, handed to the vehicle's input.
    /// </summary>
    [Serializable]
    public class TrailerBrakesInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int trailerBrakeAxis = (int)Training.Input.RewiredActions.TrailerBrake;

        private IVehicleInput vehicleInput;

        public override void Init(Vehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);
            vehicleInput = v.GetInteriorComponent<IVehicleInput>();
        }

        public override void FixedUpdate()
        {
            vehicleInput.SetTrailerBrake(inputService.GetAxis(trailerBrakeAxis));
        }
    }
}
