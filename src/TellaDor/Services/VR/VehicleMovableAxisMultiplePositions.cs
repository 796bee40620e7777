/*
 * Rotates a part to one of several preset angles, one per input signal, as a multi-position switch
 * does. While any listed button other than the component's own signal is held, the part keeps its
 * angle. Otherwise, each frame, it returns to the angle listed for its own signal.
 */
using TellaDor.Services;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.VR
{
    public class VehicleMovableAxisMultiplePositions : VehicleMovable
    {
        public VehicleMovable.Axis buttonAxis = VehicleMovable.Axis.Y;
        public List<SignalValue> values = new List<SignalValue>();

        protected override void SubscribeToInput()
        {
            foreach (SignalValue value in values)
            {
                var signalValue = value;
                inputService.SubscribeButtonPressed(InputCallback, signalValue.signal);
                inputService.SubscribeButtonReleased(InputCallback, signalValue.signal);
            }
        }

        protected override void UnsubscribeToInput()
        {
            foreach (SignalValue value in values)
            {
                var signalValue = value;
                inputService.UnsubscribeButtonPressed(InputCallback, signalValue.signal);
                inputService.UnsubscribeButtonReleased(InputCallback, signalValue.signal);
            }
        }

        public override void OnValueChanged(int signal, float axisValue, bool pressedValue)
        {
            Apply(signal);
        }

        /// <summary>
        /// Returns at the first held button among the other signals, so Apply(signal) runs only
        /// when none of them is pressed.
        /// </summary>
        private void Update()
        {
            foreach (SignalValue value in values)
            {
                if (value.signal == this.signal)
                {
                    continue;
                }

                bool res = inputService.GetButton(value.signal);

                if (res)
                {
                    return;
                }
            }

            Apply(signal);
        }

        private void Apply(int signal)
        {
            // Only the first entry with a matching signal is used; a signal with no entry leaves
            // the rotation unchanged.
            List<SignalValue> signalValueList = values.Where(s => s.signal == signal).ToList();

            if (!signalValueList.Any())
            {
                return;
            }

            transformToMove.localEulerAngles = ApplyValueOnAxis(buttonAxis, transformToMove.localEulerAngles, signalValueList[0].graphicValue);
        }
    }
}
