/*
 * Turns a wheel-like part to follow an analog axis. The axis is polled every frame rather than
 * read through input events, which is why SubscribeToInput is overridden empty.
 */
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.Services.VR
{
    public class VehicleMovableWheelContinous : VehicleMovable
    {
        public VehicleMovable.Axis buttonAxis = VehicleMovable.Axis.Z;
        public float bottomAxisValue = -0.9f;
        public float topAxisValue = 0.9f;
        public float center = 180f;
        public float side = 570f;

        protected override void SubscribeToInput()
        {
        }

        private void Update()
        {
            OnValueChanged(this.signal, inputService.GetAxis(this.signal), true);
        }

        public override void OnValueChanged(int signal, float axisValue, bool pressedValue)
        {
            Apply(axisValue);
        }

        private void Apply(float value)
        {
            transformToMove.localEulerAngles = ApplyValueOnAxis(buttonAxis, transformToMove.localEulerAngles, GetScaledValue(value));
        }

        private float GetScaledValue(float value)
        {
            // Clamps the axis value to bottomAxisValue..topAxisValue and passes it to
            // MathUtils.Scale with the angle range center+side to center-side. With the defaults
            // that is -0.9..0.9 against 750..-390, and the result becomes the rotation on
            // buttonAxis.
            return MathUtils.Scale(Mathf.Clamp(value, bottomAxisValue, topAxisValue), bottomAxisValue, topAxisValue, center + side, center - side);
        }
    }
}
