/*
 * Moves a part along one local axis between two positions, as a push button does: to
 * pressedPosition while the input reports pressed and back to initialPosition otherwise.
 */
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.Services.VR
{
    public class VehicleMovablePressButton : VehicleMovable
    {
        public float initialPosition;
        public float pressedPosition;
        public VehicleMovable.Axis buttonAxis = VehicleMovable.Axis.Y;

        public override void OnValueChanged(int signal, float axisValue, bool pressedValue)
        {
            if (pressedValue)
            {
                Apply(pressedPosition);
            }
            else
            {
                Apply(initialPosition);
            }
        }

        private void Apply(float value)
        {
            transformToMove.localPosition = ApplyValueOnAxis(buttonAxis, transformToMove.localPosition, value);
        }
    }
}
