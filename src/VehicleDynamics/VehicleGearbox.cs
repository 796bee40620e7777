using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// The gearbox as the vehicle has it: the manual gear and the automatic mode (P, R, N, D as 0
    /// to 3) are the driver's requests on the input channel of the data bus, where the gear input
    /// writes them and the setters here put them; the gear shift impulse there steps the manual
    /// gear (the mode, when automatic) once and is taken. An automatic gearbox is in reverse in R,
    /// in first in D and in neutral otherwise. Each change of gear takes shiftTime, while it is
    /// shifting. Blocked, it refuses the setters.
    /// </summary>
    public class VehicleGearbox : MonoBehaviour, IGearbox, IVehiclePhysicsReliant
    {
        private const int InputManualGear = 5;
        private const int InputAutomaticMode = 6;
        private const int InputGearShift = 7;

        [SerializeField] private Gearbox.Type type = Gearbox.Type.Manual;
        [SerializeField] private int forwardGearCount = 8;
        [SerializeField] private int reverseGearCount = 1;
        [SerializeField] private float shiftTime = 0.5f;

        private VehicleBase vehicle;
        private bool isBlocked;
        private int lastGear;
        private float shiftEnd;

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            vehicle = vehiclebase;
        }

        public bool IsManual()
        {
            return type == Gearbox.Type.Manual;
        }

        public bool IsAutomatic()
        {
            return type == Gearbox.Type.Automatic;
        }

        public Gearbox.Type Type()
        {
            return type;
        }

        public int Gear()
        {
            if (IsManual())
            {
                return vehicle.data.Get(Channel.Input, InputManualGear);
            }
            switch (GetAutomaticMode())
            {
                case Gearbox.AutomaticGear.R:
                    return -1;
                case Gearbox.AutomaticGear.D:
                    return 1;
                default:
                    return GEAR._NEUTRAL;
            }
        }

        public bool IsBlocked { get { return isBlocked; } }

        public int ForwardGearCount { get { return forwardGearCount; } }

        public int ReverseGearCount { get { return reverseGearCount; } }

        public bool IsShifting()
        {
            return Time.time < shiftEnd;
        }

        public Gearbox.AutomaticGear GetAutomaticMode()
        {
            return (Gearbox.AutomaticGear)vehicle.data.Get(Channel.Input, InputAutomaticMode);
        }

        /// <summary>
        /// A gear outside the reverse and forward gears is refused.
        /// </summary>
        public bool SetManualGear(int gear)
        {
            if (isBlocked || gear < -reverseGearCount || gear > forwardGearCount)
            {
                return false;
            }
            vehicle.data.Set(Channel.Input, InputManualGear, gear);
            return true;
        }

        public void ShiftManualGear(int shift)
        {
            SetManualGear(vehicle.data.Get(Channel.Input, InputManualGear) + shift);
        }

        public void SetAutomaticMode(int mode)
        {
            if (!isBlocked && mode >= (int)Gearbox.AutomaticGear.P && mode <= (int)Gearbox.AutomaticGear.D)
            {
                vehicle.data.Set(Channel.Input, InputAutomaticMode, mode);
            }
        }

        public void ShiftAutomaticMode(int shift)
        {
            SetAutomaticMode((int)GetAutomaticMode() + shift);
        }

        public void SetBlocked(bool isBlocked)
        {
            this.isBlocked = isBlocked;
        }

        private void Update()
        {
            if (vehicle == null)
            {
                return;
            }
            var shift = vehicle.data.Get(Channel.Input, InputGearShift);
            if (shift != 0)
            {
                vehicle.data.Set(Channel.Input, InputGearShift, 0);
                if (IsManual())
                {
                    ShiftManualGear(shift);
                }
                else
                {
                    ShiftAutomaticMode(shift);
                }
            }
            var gear = Gear();
            if (gear != lastGear)
            {
                lastGear = gear;
                shiftEnd = Time.time + shiftTime;
            }
        }
    }
}
