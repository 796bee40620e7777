using System;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// For rewired input: the motorcycle's key and kill switch. The kill switch held keeps the
    /// ignition off; otherwise Key2 (start) ignites and Key1 (contact) alone drives.
    /// </summary>
    [Serializable]
    public class MotorcycleIgnitionInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int contact = (int)Training.Input.RewiredActions.Key1;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int start = (int)Training.Input.RewiredActions.Key2;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int killSwitch = (int)Training.Input.RewiredActions.KillSwitch;

        private IIgnitionController ignitionController;

        public override void Init(Vehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);
            ignitionController = v.GetInteriorComponent<IIgnitionController>();
        }

        public override void Update()
        {
            var status = IgnitionState.Off;
            if (!IsButton(killSwitch))
            {
                status = IsButton(start) ? IgnitionState.Ignite : IsButton(contact) ? IgnitionState.Drive : IgnitionState.Off;
            }
            if (status != ignitionController.KeyStatus)
            {
                ignitionController.SetKeyStatus(status);
            }
        }
    }
}
