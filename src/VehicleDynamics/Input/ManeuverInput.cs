/*
 * On every physics step, passes the manoeuvre axis to the vehicle's IManeuver, which Init finds
 * once among its interior components. The value is sent whether or not the axis has moved, so the
 * component always holds the latest reading.
 */
using System;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// For rewired input: the rider's low-speed manoeuvre push on a motorcycle.
    /// </summary>
    [Serializable]
    public class ManeuverInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int maneuverAxis = (int)Training.Input.RewiredActions.Maneuver;

        private IManeuver maneuver;

        public override void Init(Vehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);
            maneuver = v.GetInteriorComponent<IManeuver>();
        }

        public override void FixedUpdate()
        {
            maneuver.SetInput(inputService.GetAxis(maneuverAxis));
        }
    }
}
