// Stand-in for the iTS traffic TSPoints: one point of a lane or connector, plain data - its position,
// the distance to the next point, who reserved it, and references to nearby points and to points of
// other connectors that cross it.
using System;
using UnityEngine;

[Serializable]
public class TSPoints
{
    /// <summary>A point elsewhere in the network: lane index, connector index (-1: a point of the lane
    /// itself) and point index.</summary>
    [Serializable]
    public class PointReference
    {
        public int lane;
        public int connector = -1;
        public int pointIndex;
    }

    public Vector3 point;
    public float distanceToNextPoint;
    /// <summary>Instance id of the navigator (or player) holding the point; 0 when free.</summary>
    public int reservationID;
    /// <summary>The traffic car holding the point, if any.</summary>
    public TSTrafficAI carwhoReserved;
    public PointReference[] nearbyPoints;
    public PointReference[] otherConnectorsPoints;
}
