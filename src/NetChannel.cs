/*
 * Named channel ids for sending vehicle, traffic, transform and miscellaneous network messages.
 */
using UnityEngine.Networking;

public static class NetChannel
{
    public const int VehicleChannel = 2;
    public const int TrafficChannel = 3;
    public const int TransformChannel = 4;
    public const int MiscelaneaChannel = 5;
}
