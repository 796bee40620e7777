using UnityEngine;

namespace TellaDor.Vehicles {
public interface IVehicleState {

    bool IsEngineStarted { get; }
    bool IsVehicleOnRoad { get; }
    bool IsVehicleOnGround { get; }

    event StarterState      OnStarter;
    event VehicleCollision  OnVehicleCollision;
    event VehicleOnRoad     OnVehicleOnRoad;
    event VehicleOnGround   OnVehicleOnGround;
    event ClutchState       OnClutchStateChanged;//Self descriptive    
    event DrivetrainEventHandler OnShiftTriggered;//Throwed only when shifting between diferent gears
    event Stall             OnStall;
    /// <summary>
    /// LAMPS_FLAGS is bit-based, so one call may carry several lamps combined.
    /// </summary>
    event LampsState        OnLampsStateChanged; //Only focus on those lamps which change state
}
}
