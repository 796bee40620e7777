using System;
using System.Collections.Generic;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// For rewired input: a manual gearbox set by the gear positions of the lever (the gear is
    /// written when its button goes down), shift up and down buttons, and the automatic modes.
    /// </summary>
    [Serializable]
    public class GearInput : BaseInputModule
    {
        public List<InputToValue> gearPositions = new List<InputToValue>
        {
            new InputToValue("R", -1, RewiredActions.Gearbox_GearR1),
            new InputToValue("N", 0, RewiredActions.Gearbox_GearN),
            new InputToValue("1", 1, RewiredActions.Gearbox_Gear1),
            new InputToValue("2", 2, RewiredActions.Gearbox_Gear2),
            new InputToValue("3", 3, RewiredActions.Gearbox_Gear3),
            new InputToValue("4", 4, RewiredActions.Gearbox_Gear4),
            new InputToValue("5", 5, RewiredActions.Gearbox_Gear5),
            new InputToValue("6", 6, RewiredActions.Gearbox_Gear6),
            new InputToValue("7", 7, RewiredActions.Gearbox_Gear7),
            new InputToValue("8", 8, RewiredActions.Gearbox_Gear8),
        };

        public List<InputToValue> automaticPositions = new List<InputToValue>
        {
            new InputToValue("P", 0, RewiredActions.Gearbox_Parking),
            new InputToValue("R", 1, RewiredActions.Gearbox_Reverse),
            new InputToValue("N", 2, RewiredActions.Gearbox_Neutral),
            new InputToValue("D", 3, RewiredActions.Gearbox_Drive),
        };

        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int shiftUp = (int)Training.Input.RewiredActions.GearShiftUp;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int shiftDown = (int)Training.Input.RewiredActions.GearShiftDown;

        public override void Update()
        {
            SetListValue(gearPositions, 5);
            SetListValue(automaticPositions, 6);

            // The shift is an impulse for this frame only: +1, -1, or 0 when neither is pressed.
            var shift = 0;
            if (IsButtonDown(shiftUp))
            {
                shift++;
            }
            if (IsButtonDown(shiftDown))
            {
                shift--;
            }
            SetValue(7, shift);
        }
    }
}
