using System;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// For rewired input: the speed control device on the multifunction lever. The button
    /// preselects; front sets the current speed (or, while active, raises it); back resumes the
    /// memorised speed (or, while active, lowers it); up switches the device off. The pedals and
    /// the retarder lever are handed to the device every step, so it can give way to the driver.
    /// </summary>
    [Serializable]
    public class SpeedControlInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int leverFront = (int)Training.Input.RewiredActions.MultifunctionLeverFront;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int leverBack = (int)Training.Input.RewiredActions.MultifunctionLeverBack;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int leverUp = (int)Training.Input.RewiredActions.MultifunctionLeverUp;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int leverButton = (int)Training.Input.RewiredActions.MultifunctionLeverButton;

        private ISpeedControlDevice speedControlDevice;

        public override void Init(Vehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);
            speedControlDevice = v.GetInteriorComponent<ISpeedControlDevice>();
        }

        public override void FixedUpdate()
        {
            // The pedals as the other input modules wrote them (scaled by 10000).
            speedControlDevice.SetOtherSystemsInput(GetData(1) / 10000f, GetData(2) / 10000f, GetData(4) / 10000f, GetData(8) != 0);
        }

        public override void Update()
        {
            if (IsButtonDown(leverButton))
            {
                speedControlDevice.Preselect();
            }
            if (IsButtonDown(leverUp))
            {
                speedControlDevice.Deactive();
            }
            if (IsButtonDown(leverFront))
            {
                if (speedControlDevice.IsActive)
                {
                    speedControlDevice.IncreaseSpeedLimit();
                }
                else if (speedControlDevice.IsCruiseControlEnabled)
                {
                    speedControlDevice.ActiveAndSetCurrentSpeedAsCruiseSpeed();
                }
                else
                {
                    speedControlDevice.ActiveAndSetCurrentSpeedAsSpeedLimit();
                }
            }
            if (IsButtonDown(leverBack))
            {
                if (speedControlDevice.IsActive)
                {
                    speedControlDevice.DecreaseSpeedLimit();
                }
                else if (speedControlDevice.IsCruiseControlEnabled)
                {
                    speedControlDevice.ActiveAndSetMemorizedSpeedAsCruiseSpeed();
                }
                else
                {
                    speedControlDevice.ActiveAndSetMemorizedSpeedAsSpeedLimit();
                }
            }
        }
    }
}
