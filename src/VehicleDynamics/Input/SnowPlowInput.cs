/*
 * Each frame reads the plough's lift and turn axes and two switch buttons from the input service
 * and writes them to the vehicle's ISnowPlow, found once in Init. The salt spreader is reached
 * through the plough and is optional. When the plough has none, the spreader's two inputs are not
 * read at all. Every value is sent every frame, so nothing here remembers a previous state.
 */
using System;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// For rewired input: the snow plough (lift and the two blades' turn axes, floating mode and
    /// blade control switches) and its salt spreader (switch and level).
    /// </summary>
    [Serializable]
    public class SnowPlowInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int liftAxis = (int)Training.Input.RewiredActions.SnowPlowLift;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int turnLeftAxis = (int)Training.Input.RewiredActions.SnowPlowTurnLeft;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int turnRightAxis = (int)Training.Input.RewiredActions.SnowPlowTurnRight;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int floatingMode = (int)Training.Input.RewiredActions.SnowPlowFloatingMode;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int bladeControl = (int)Training.Input.RewiredActions.SnowPlowBladeControl;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int saltControl = (int)Training.Input.RewiredActions.SaltControl;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int saltSpreaderLevelAxis = (int)Training.Input.RewiredActions.SaltSpreaderLevel;

        private ISnowPlow snowPlow;

        public override void Init(Vehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);
            snowPlow = v.GetInteriorComponent<ISnowPlow>();
        }

        /// <summary>
        /// The switches follow their buttons' state (cabin switches stay where they are put).
        /// </summary>
        public override void Update()
        {
            snowPlow.SetLiftInput(inputService.GetAxis(liftAxis));
            // Both turn axes go in one call, so the plough receives the left and right blades'
            // inputs together on each frame.
            snowPlow.SetTurnInput(inputService.GetAxis(turnLeftAxis), inputService.GetAxis(turnRightAxis));
            // These take the held state: releasing the button sets floating mode and blade control
            // back to false on the next frame.
            snowPlow.SetFloatingMode(IsButton(floatingMode));
            snowPlow.EnableBladeControl(IsButton(bladeControl));

            var saltSpreader = snowPlow.SaltSpreader;
            // A null spreader skips both salt inputs, so the same module serves ploughs that have
            // no spreader.
            if (saltSpreader != null)
            {
                saltSpreader.SetOn(IsButton(saltControl));
                saltSpreader.SetSaltSpreaderInput(inputService.GetAxis(saltSpreaderLevelAxis));
            }
        }
    }
}
