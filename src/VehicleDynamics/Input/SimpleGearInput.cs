/*
 * Turns three button presses into events for the vehicle's gear state machine, which Init finds
 * once among its interior components. At most one event is sent per frame, and the state machine's
 * NextGear decides which gear results.
 */
using System;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// For rewired input: a sequential gearbox driven through the vehicle's gear state machine.
    /// </summary>
    [Serializable]
    public class SimpleGearInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int shiftUp = (int)Training.Input.RewiredActions.GearShiftUp;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int shiftDown = (int)Training.Input.RewiredActions.GearShiftDown;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int neutral = (int)Training.Input.RewiredActions.SecuencialGearN;

        private IGearStateMachine gearStateMachine;

        public override void Init(Vehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);
            gearStateMachine = v.GetInteriorComponent<IGearStateMachine>();
        }

        public override void Update()
        {
            // The else-if chain sets the priority: neutral first, then shift up, then shift down.
            // For example, if neutral and shift up go down in the same frame, only the Neutral
            // event is sent and the shift-up press is dropped.
            if (IsButtonDown(neutral))
            {
                gearStateMachine.NextGear(GearboxStateMachine.Event.Neutral);
            }
            else if (IsButtonDown(shiftUp))
            {
                gearStateMachine.NextGear(GearboxStateMachine.Event.ShiftUp);
            }
            else if (IsButtonDown(shiftDown))
            {
                gearStateMachine.NextGear(GearboxStateMachine.Event.ShiftDown);
            }
        }
    }
}
