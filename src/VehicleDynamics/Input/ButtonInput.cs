/*
 * Module that runs a callback, set through SetAction, whenever one Rewired action is pressed.
 */
using System;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// For rewired input
    /// </summary>
    [Serializable]
    public class ButtonInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int inputActionId;

        private Action action;

        public override void Init(Vehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);
            inputService.SubscribeButtonPressed(OnButtonPressed, inputActionId);
        }

        public void SetAction(Action action)
        {
            this.action = action;
        }

        /// <summary>
        /// Invokes the stored action directly, so SetAction must be called before the first press
        /// after Init.
        /// </summary>
        private void OnButtonPressed(InputEventData obj)
        {
            action();
        }

        public override void Dispose()
        {
            // inputService is set only by Init, so this guard covers modules disposed without
            // being initialised.
            if (inputService != null)
                inputService.UnsubscribeButtonPressed(OnButtonPressed, inputActionId);
        }
    }
}
