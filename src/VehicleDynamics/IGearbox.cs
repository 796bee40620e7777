/*
 * Gearbox contract covering manual and automatic types, gear counts, shifting state and a block
 * switch.
 */
using VehiclePhysics;

namespace VehicleDynamics
{
    public interface IGearbox 
    {
        bool IsManual();

        bool IsAutomatic();

        int Gear();

        bool IsBlocked { get; }

        int ForwardGearCount { get; }

        int ReverseGearCount { get; }

        bool IsShifting();

        Gearbox.Type Type();

        Gearbox.AutomaticGear GetAutomaticMode();

        /// <summary>
        /// SetManualGear returns a bool, while ShiftManualGear takes a relative shift and returns
        /// nothing.
        /// </summary>
        bool SetManualGear(int gear);

        void ShiftManualGear(int shift);

        /// <summary>
        /// The automatic mode is set as an int but read back as Gearbox.AutomaticGear.
        /// </summary>
        void SetAutomaticMode(int mode);

        void ShiftAutomaticMode(int shift);

        void SetBlocked(bool isBlocked);
    }
}
