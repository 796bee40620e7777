using System;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// For rewired input: the ignition key. Key2 (start) gives 1, Key1 (contact) alone gives 0,
    /// neither gives -1 (off); the start position wins since the key passes contact to reach it.
    /// </summary>
    [Serializable]
    public class VehicleKeyInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int contact = (int)Training.Input.RewiredActions.Key1;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int start = (int)Training.Input.RewiredActions.Key2;

        public override void Update()
        {
            var key = IsButton(start) ? 1 : IsButton(contact) ? 0 : -1;
            SetValue(9, key);
        }
    }
}
