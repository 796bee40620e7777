/*
 * Input module that keeps the vehicle's driving aids (ABS, ASR, ESP and differential lock) in step
 * with four Rewired buttons. Init fetches the IAids component, registers one handler per button
 * for both press and release, and asks the vehicle service to sync all four aids once the vehicle
 * is ready. Each handler re-reads whether its button is held instead of using the event data. ABS
 * and ASR are active while their buttons are not held; differential lock and ESP are active while
 * theirs are held. Dispose removes the same eight subscriptions.
 */
using System;
using UnityEngine;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// To rewired input
    /// </summary>
    [Serializable]
    public class AidsInput : BaseInputModule
    {
        private IAids aids;

        /// <summary>
        /// Injected by the container that BaseInput applies to each module; Init uses it, so
        /// injection must happen before Init.
        /// </summary>
        [Zenject.Inject]
        private IVehicleService vehicleService;

        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int abs = 69;

        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int differentialLock = 239;

        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int esp = 240;

        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int asr = 70;

        /// <summary>
        /// When true, the aids are set from the buttons' current state as soon as the vehicle is
        /// ready, instead of waiting for the first press or release.
        /// </summary>
        public bool overrideWithFirstInput = true;

        public override void Init(Vehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);
            aids = v.GetInteriorComponent<IAids>();

            inputService.SubscribeButtonPressed(AbsPressed, abs);
            inputService.SubscribeButtonReleased(AbsPressed, abs);

            inputService.SubscribeButtonPressed(DifferentialLockPressed, differentialLock);
            inputService.SubscribeButtonReleased(DifferentialLockPressed, differentialLock);

            inputService.SubscribeButtonPressed(EspPressed, esp);
            inputService.SubscribeButtonReleased(EspPressed, esp);

            inputService.SubscribeButtonPressed(AsrPressed, asr);
            inputService.SubscribeButtonReleased(AsrPressed, asr);

            vehicleService.SubscribeVehicleReady(OverrideWithFirstInput);
        }

        private void OverrideWithFirstInput()
        {
            if (CheckIfOverrideWithFirstInput())
            {
                // Same inverted mapping as the handlers: a held ABS or ASR button switches that
                // aid off.
                aids.SetAbsActive(!inputService.GetButton(abs));
                aids.SetAsrActive(!inputService.GetButton(asr));
                aids.SetDifferentialLockActive(inputService.GetButton(differentialLock));
                aids.SetEspActive(inputService.GetButton(esp));
            }
        }

        private bool CheckIfOverrideWithFirstInput()
        {
            return overrideWithFirstInput;
        }

        private void AbsPressed(InputEventData obj)
        {
            var value = !inputService.GetButton(abs);
            aids.SetAbsActive(value);
        }

        private void DifferentialLockPressed(InputEventData obj)
        {
            var value = inputService.GetButton(differentialLock);
            aids.SetDifferentialLockActive(value);
        }

        private void EspPressed(InputEventData obj)
        {
            var value = inputService.GetButton(esp);
            aids.SetEspActive(value);
        }

        private void AsrPressed(InputEventData obj)
        {
            var value = !inputService.GetButton(asr);
            aids.SetAsrActive(value);
        }

        public override void Dispose()
        {
            // inputService is set only by Init, so a module that was never initialised has nothing
            // to unsubscribe.
            if (inputService == null)
            {
                return;
            }
            inputService.UnsubscribeButtonPressed(AbsPressed, abs);
            inputService.UnsubscribeButtonReleased(AbsPressed, abs);

            inputService.UnsubscribeButtonPressed(DifferentialLockPressed, differentialLock);
            inputService.UnsubscribeButtonReleased(DifferentialLockPressed, differentialLock);

            inputService.UnsubscribeButtonPressed(EspPressed, esp);
            inputService.UnsubscribeButtonReleased(EspPressed, esp);

            inputService.UnsubscribeButtonPressed(AsrPressed, asr);
            inputService.UnsubscribeButtonReleased(AsrPressed, asr);
        }
    }
}
