/*
 * Drive kinds: Wheels is 0 and Tracks is 1.
 */
namespace VehicleDynamics
{
    public enum PropulsionType
    {
        Wheels,
        Tracks
    }
}
