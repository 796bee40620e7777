/*
 * On every physics step, passes the wheel, throttle and clutch axes to the base class's
 * SetAxisValue, each with the fixed number given beside it. Unlike the other modules, it looks up
 * no interior component, so it keeps the base Init.
 */
using System;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// For rewired input: the steering wheel and its pedal set (throttle and clutch).
    /// </summary>
    [Serializable]
    public class SteeringWheelInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int steeringAxis = (int)Training.Input.RewiredActions.Wheel;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int throttleAxis = (int)Training.Input.RewiredActions.Throttle;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int clutchAxis = (int)Training.Input.RewiredActions.Clutch;

        public override void FixedUpdate()
        {
            SetAxisValue(steeringAxis, 0);
            SetAxisValue(throttleAxis, 1);
            SetAxisValue(clutchAxis, 4);
        }
    }
}
