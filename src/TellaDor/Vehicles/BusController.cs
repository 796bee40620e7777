/*
 * Lamp and starter states plus the delegates that vehicle state events use.
 */
using UnityEngine;

namespace TellaDor.Vehicles {
    /// <summary>
    /// One bit per lamp, so lamps combine with OR; LOW_BEAM | POSITION is 2 | 32 = 34, and OFF is
    /// bit 1, not 0.
    /// </summary>
    public enum LAMPS_FLAGS { OFF = 1 << 0, LOW_BEAM = 1 << 1, HIGH_BEAM = 1 << 2, STOP = 1 << 3, REVERSING = 1 << 4, POSITION = 1 << 5, FRONTFOG = 1 << 6, REARFOG = 1 << 7, LEFT_BLINKER = 1 << 8, RIGHT_BLINKER = 1 << 9 }
    public delegate void LampsState(LAMPS_FLAGS lamps);

    public enum STARTER_STATE { OFF, CONTACT, STARTING, STARTED, STANDBY }
    public delegate void StarterState(STARTER_STATE starterState);

    public delegate void VehicleCollision(Collision collision);
    public delegate void VehicleOnRoad(bool isOnRoad);
    public delegate void VehicleOnGround(bool isOnGround);
    public delegate void Stall();
}
