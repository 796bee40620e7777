/*
 * Defines the numeric IDs for traffic, vehicle, breakdown and orchestrator events. It also defines
 * a factory contract that reports each generated EventHistoryLog through OnEvent.
 */
using System;
namespace TellaDor.EventLog
{
    /// <summary>
    /// Every value is explicit and the order is scattered, so members map by number, not by
    /// position. No number repeats across the four enums, so a new member needs an unused number.
    /// </summary>
    public enum TrafficEventID
    {
        BUS_STOP_TRAVELER_GENERATED = 106,
        INTENSITY_CHANGED = 8,
        OBSTACLE_CREATED = 20,
        CROSSING_ENTITY_CREATED = 21,
        TRAFFIC_CLEARED = 24,
        TORNADO = 114,
        VEHICLE_SPAWNED = 113,
        CROSSING_ENTITY_CLEARED = 116,
    }

    public enum VehicleEventID
    {
        LOAD_CHANGE = 7,
        SPAWN = 100,
        FUEL_LACK = 112,
        BUS_STOP_REQUEST = 107,
        VEHICLE_RESTORED = 26
    }

    /// <summary>
    /// Unknown is the only member set to zero, so default(SocratesBreakdownID) and an uninitialised
    /// field read as Unknown.
    /// </summary>
    public enum SocratesBreakdownID
    {
        Unknown = 0,
        SuspensionFailure = 102,
        FifthWheelBroken = 108,
        DoorBroken = 109,
        WheelMisalignment = 101,
        DiryGlass = 115,
        AbsBroken = 118,
        EspBroken = 119,
        AsrBroken = 120,
        Puncture=16,
        FrontBrakeFailure = 131,
        RearBrakeFailure = 130,
        BrakeFailure = 17,
        LightsFailure = 18,
        GlassBroken = 103,
        LeftMirrorBroken = 14,
        RightMirrorBroken = 19,
        ClutchBroken = 104,
        EngineFailure = 105,
        SteeringBroken = 15,
        NoFuel = 13,
        Overheating = 11,
        SnowPlowHydraulicFailure = 132,
    }

    public enum OrchestratorEventID
    {
        INITIAL_EVENT = 999
    }

    /// <summary>
    /// Dispose is declared here rather than inherited from IDisposable, so a using statement cannot
    /// hold an IEventFactory.
    /// </summary>
    public interface IEventFactory
    {
        // Raised for each event generated
        event Action<EventHistoryLog> OnEvent;
        void Init();
        void Dispose();
    }

}
