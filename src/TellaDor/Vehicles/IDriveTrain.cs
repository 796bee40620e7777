/*
 * Delegate for gear change events, receiving the current and the previous gear.
 */
namespace TellaDor.Vehicles {
public delegate void DrivetrainEventHandler(int currentGear, int previousGear);
}
