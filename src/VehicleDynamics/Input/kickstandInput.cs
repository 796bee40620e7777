using System;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// For rewired input: each press of the kickstand button puts it down or up.
    /// </summary>
    [Serializable]
    public class kickstandInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int kickstand = (int)Training.Input.RewiredActions.KickStand;

        private IKickstand kickstandController;

        public override void Init(Vehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);
            kickstandController = v.GetInteriorComponent<IKickstand>();
        }

        public override void Update()
        {
            if (IsButtonDown(kickstand))
            {
                kickstandController.Mount(!kickstandController.IsMounted);
            }
        }
    }
}
