using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// Sequential gearbox: each event moves the manual gear of the vehicle's gearbox one step up
    /// or down, or to neutral, within its reverse and forward gears.
    /// </summary>
    public class GearboxStateMachine : MonoBehaviour, IGearStateMachine, IVehicleReliant
    {
        public enum Event
        {
            ShiftUp,
            ShiftDown,
            Neutral
        }

        private IGearbox gearbox;

        public void SetVehicle(Vehicle v)
        {
            gearbox = v.GetInteriorComponent<IGearbox>();
        }

        /// <summary>
        /// A step past the first reverse or the last forward gear keeps the gear; a blocked gearbox
        /// takes no event.
        /// </summary>
        public void NextGear(Event e)
        {
            if (gearbox.IsBlocked)
            {
                return;
            }
            var gear = gearbox.Gear();
            switch (e)
            {
                case Event.ShiftUp:
                    gear = Mathf.Min(gear + 1, gearbox.ForwardGearCount);
                    break;
                case Event.ShiftDown:
                    gear = Mathf.Max(gear - 1, -gearbox.ReverseGearCount);
                    break;
                case Event.Neutral:
                    gear = 0;
                    break;
            }
            gearbox.SetManualGear(gear);
        }
    }
}
