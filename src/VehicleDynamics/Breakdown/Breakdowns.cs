/*
 * Lists the kinds of fault a vehicle can have and declares a controller contract for breaking,
 * repairing and toggling them, singly by Id or all at once. Events exist for single breakdowns,
 * repairs and toggles, and one more for repairing everything.
 */
using System;
using System.Collections.Generic;

namespace VehicleDynamics.Breakdown
{
    /// <summary>
    /// Members take implicit values from 0 in declaration order, WheelMisalignment 0 up to
    /// SnowPlowHydraulicFailure 21. Inserting a member mid-list shifts every later number.
    /// </summary>
    public enum Id
    {
        WheelMisalignment,
        Puncture,
        SuspensionFailure,
        NoFuel,
        Overheating,
        BrakeFailure,
        LightsFailure,
        GlassBroken,
        LeftMirrorBroken,
        RightMirrorBroken,
        ClutchBroken,
        EngineFailure,
        SteeringBroken,
        FifthWheelBroken,
        DoorBroken,
        DiryGlass,
        AbsBroken,
        AsrBroken,
        EspBroken,
        FrontBrakeFailure,
        RearBrakeFailure,
        SnowPlowHydraulicFailure
    }

    public interface IBreakdownController
    {
        event Action<Breakdown> OnBrokendown;

        event Action<Breakdown> OnRepaired;

        event Action<Breakdown> OnToggled;

        event Action OnRepairedAll;

        void BreakAll();

        void Break(Id id);

        void RepairAll();

        void Repair(Id id);

        void Toogle(Id id);

        List<Breakdown> GetBrokendowns();
    }
}
