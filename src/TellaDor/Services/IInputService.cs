/*
 * Global input contract, also initialized through Zenject. It supports polling buttons and axes by
 * integer action id, and callback subscriptions for axis changes, presses and releases.
 */
using System;
using Zenject;

namespace TellaDor.Services
{
    public interface IInputService : IGlobalService, IInitializable
    {
        int[] GetActionAxis();
        int[] GetActionButtons();
        bool GetAnyButton();
        bool GetButton(int actionButton);
        bool GetButtonUp(int actionButton);
        bool GetButtonDown(int actionButton);
        float GetButtonTimePressed(int actionButton);
        float GetAxis(int actionAxis);

        /// <summary>
        /// Each Subscribe call has a matching Unsubscribe call that takes the same callback and
        /// action id.
        /// </summary>
        void SubscribeAxis(Action<InputEventData> callback, int action);
        void SubscribeButtonPressed(Action<InputEventData> callback, int action);
        void SubscribeButtonReleased(Action<InputEventData> callback, int action);

        void UnsubscribeAxis(Action<InputEventData> callback, int action);
        void UnsubscribeButtonPressed(Action<InputEventData> callback, int action);
        void UnsubscribeButtonReleased(Action<InputEventData> callback, int action);
    }
}
