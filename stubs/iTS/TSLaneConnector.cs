// Stand-in for the iTS traffic TSLaneConnector: the path from the end of one lane to the start of the
// next, plain data - its points, the next lane's index, its direction and its stop flags.
using System;

[Serializable]
public class TSLaneConnector
{
    public enum Direction
    {
        Straight,
        Left,
        Right,
    }

    public TSPoints[] points;
    public int nextLane;
    public Direction direction;
    /// <summary>Right of way: of two crossing connectors, the higher priority goes first.</summary>
    public int priority;
    /// <summary>The connector is closed by the lane's traffic light while it is not green.</summary>
    public bool connectorReservedByTrafficLight;
    /// <summary>A stop sign: vehicles stop before taking the connector.</summary>
    public bool forcedStop;
    /// <summary>A stop the user's vehicle must make before taking the connector.</summary>
    public bool userForcedStop;
}
