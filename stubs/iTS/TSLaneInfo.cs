// Stand-in for the iTS traffic TSLaneInfo: one lane of the road network, plain data - its points, the
// connectors to the next lanes, speed limit, allowed vehicle types (a mask), traffic light, length,
// traffic density and the occupation the navigators keep on it.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TSLaneInfo
{
    /// <summary>Vehicle kinds. A lane's vehicleType is a mask with bit (1 &lt;&lt; kind) set for each kind allowed;
    /// bit 7 (0x80) marks a lane forbidden to vehicles.</summary>
    public enum VehicleType
    {
        Car = 0,
        Pedestrians = 6,
        VehicleTypeForbidden = 7,
    }

    /// <summary>Extra kinds of lane (a mask).</summary>
    [Flags]
    public enum LaneTypeInfo
    {
        None = 0,
        Bridge = 1,
    }

    /// <summary>The lane's extra kinds.</summary>
    [Serializable]
    public struct LaneAuxInfo
    {
        public LaneTypeInfo value;

        public bool HasValue(LaneTypeInfo info) => info != LaneTypeInfo.None && (value & info) == info;
    }

    public TSPoints[] points;
    public TSLaneConnector[] connectors;
    public List<Vector3> middlePoints = new List<Vector3>();
    /// <summary>Start of the lane (where the connectors of the previous lanes arrive).</summary>
    public Vector3 conectorA;
    public float maxSpeed;
    public VehicleType vehicleType;
    public LaneAuxInfo laneAuxInfo;
    public TSTrafficLight trafficLight;
    /// <summary>Index of the lane beside this one on the right; -1 when there is none.</summary>
    public int laneLinkRight = -1;
    /// <summary>Length of the lane along its points.</summary>
    public float totalDistance;
    /// <summary>Share of the lane that traffic may fill (0..1).</summary>
    public float trafficDensity;
    /// <summary>Occupied share of the lane in percent, kept by the navigators.</summary>
    public float totalOcupation;
}
