using System;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.VR
{
    /// <summary>
    /// A control of the cab model that moves with the driver's input: it listens to its signal
    /// (an input action id) from Start until it is destroyed, and each press or release reaches
    /// OnValueChanged with the action's axis and button values.
    /// </summary>
    public abstract class VehicleMovable : MonoBehaviour
    {
        public enum Axis
        {
            X,
            Y,
            Z
        }

        /// <summary>
        /// The value the control shows (a position or an angle) for one signal.
        /// </summary>
        [Serializable]
        public class SignalValue
        {
            [Rewired.ActionIdProperty(typeof(RewiredActions))]
            public int signal;
            public float graphicValue;
        }

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int signal;
        public Transform transformToMove;

        [Inject]
        protected IInputService inputService;

        private void Start()
        {
            SubscribeToInput();
        }

        private void OnDestroy()
        {
            if (inputService != null)
            {
                UnsubscribeToInput();
            }
        }

        protected virtual void SubscribeToInput()
        {
            inputService.SubscribeButtonPressed(InputCallback, signal);
            inputService.SubscribeButtonReleased(InputCallback, signal);
        }

        protected virtual void UnsubscribeToInput()
        {
            inputService.UnsubscribeButtonPressed(InputCallback, signal);
            inputService.UnsubscribeButtonReleased(InputCallback, signal);
        }

        protected void InputCallback(InputEventData data)
        {
            OnValueChanged(data.GetActionId(), data.GetAxis(), data.GetButton());
        }

        public abstract void OnValueChanged(int signal, float axisValue, bool pressedValue);

        /// <summary>
        /// The vector with the given axis replaced by the value.
        /// </summary>
        protected static Vector3 ApplyValueOnAxis(Axis axis, Vector3 vector, float value)
        {
            switch (axis)
            {
                case Axis.X:
                    vector.x = value;
                    break;
                case Axis.Y:
                    vector.y = value;
                    break;
                case Axis.Z:
                    vector.z = value;
                    break;
            }
            return vector;
        }
    }
}
