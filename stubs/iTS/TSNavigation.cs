// Stand-in for the iTS traffic TSNavigation: a traffic car's place on the road network (lane,
// waypoints, connector), the points it holds reserved (with the points of other connectors that
// cross them) and the lanes it occupies, its speed limit. Plain list logic on the lane data; it does
// not plan or follow paths.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TSNavigation : MonoBehaviour
{
    /// <summary>A point held by the car: lane, connector (-1: a point of the lane itself) and point index.</summary>
    public class TSReservedPoints
    {
        public int lane;
        public int connector = -1;
        public int point;
    }

    [NonSerialized] public TSLaneInfo[] lanes;
    [NonSerialized] public TSPoints[] waypoints;
    [NonSerialized] public TSPoints[] lastWaypoints;
    [NonSerialized] public TSLaneConnector lastSelectedConnector;
    public Queue<TSReservedPoints> reservedPoints = new Queue<TSReservedPoints>();

    public Transform myTransform;
    public TSTrafficAI carControllerAI;
    public int myID;

    public int currentLane;
    public int currentWaypoint;
    public int currentWaypointOnCar;
    public int previousWaypointSteer;
    public int lastLane;
    public int lastLaneIndex;
    public int lastConnectorIndex = -1;
    public int selectedConnector;
    public bool travelingOnConector;
    public bool wasTravelingOnConnector;
    public bool starting;
    public float currentMaxSpeed;
    public Vector3 RelativeWaypointPosition;
    public Vector3 RelativeWaypointPositionOnCar;
    public float relativeWPosMagnitude;

    private readonly List<int> _occupiedLanes = new List<int>();

    /// <summary>Length the car takes up on a lane: its depth and its length margin.</summary>
    public float CarOcupationLenght { get; protected set; }

    /// <summary>Where the car is heading relative to itself, every physics step; the free points of
    /// other connectors that cross a point it holds are held too.</summary>
    protected virtual void FixedUpdate()
    {
        foreach (TSReservedPoints held in reservedPoints.ToArray())
        {
            TSPoints p = Resolve(held);
            if (p == null || p.reservationID != myID || p.otherConnectorsPoints == null) continue;
            foreach (TSPoints.PointReference other in p.otherConnectorsPoints)
            {
                var crossing = new TSReservedPoints { lane = other.lane, connector = other.connector, point = other.pointIndex };
                TSPoints q = Resolve(crossing);
                if (q == null || q.reservationID != 0) continue;
                q.reservationID = myID;
                q.carwhoReserved = carControllerAI;
                reservedPoints.Enqueue(crossing);
            }
        }
        if (waypoints == null || myTransform == null || currentWaypoint < 0 || currentWaypoint >= waypoints.Length) return;
        RelativeWaypointPosition = myTransform.InverseTransformPoint(waypoints[currentWaypoint].point);
        relativeWPosMagnitude = RelativeWaypointPosition.magnitude;
    }

    public void SetCarOccupationLength()
    {
        CarOcupationLenght = carControllerAI != null ? carControllerAI.carDepth + carControllerAI.lengthMargin : 0f;
    }

    /// <summary>Chooses the connector to take at the end of the current lane: the straight one, else the first.</summary>
    public void AddNextTrackToPath()
    {
        if (lanes == null || currentLane < 0 || currentLane >= lanes.Length) return;
        TSLaneConnector[] connectors = lanes[currentLane].connectors;
        selectedConnector = 0;
        if (connectors == null) return;
        for (int i = 0; i < connectors.Length; i++)
        {
            if (connectors[i].direction == TSLaneConnector.Direction.Straight)
            {
                selectedConnector = i;
                break;
            }
        }
    }

    /// <summary>Records a lane whose occupation the car has added to.</summary>
    public void AddOcupiedLane(int lane)
    {
        _occupiedLanes.Add(lane);
    }

    public void GetLaneMaxSpeed()
    {
        if (lanes != null && currentLane >= 0 && currentLane < lanes.Length) currentMaxSpeed = lanes[currentLane].maxSpeed;
    }

    /// <summary>Frees the points the car holds (all of them, or all but the last one taken) and, if
    /// releaseOccupation, takes its share off the lanes it occupies.</summary>
    public void UnreserveAll(bool releaseOccupation, bool keepLastPoint)
    {
        TSReservedPoints kept = null;
        while (reservedPoints.Count > 0)
        {
            TSReservedPoints rp = reservedPoints.Dequeue();
            if (keepLastPoint && reservedPoints.Count == 0)
            {
                kept = rp;
                break;
            }
            TSPoints p = Resolve(rp);
            if (p != null && p.reservationID == myID)
            {
                p.reservationID = 0;
                p.carwhoReserved = null;
            }
        }
        if (kept != null) reservedPoints.Enqueue(kept);

        if (releaseOccupation && lanes != null)
        {
            foreach (int l in _occupiedLanes)
            {
                if (l < 0 || l >= lanes.Length || lanes[l].totalDistance <= 0f) continue;
                lanes[l].totalOcupation = Mathf.Max(0f, lanes[l].totalOcupation - Mathf.Round(CarOcupationLenght / lanes[l].totalDistance * 100));
            }
            _occupiedLanes.Clear();
        }
    }

    private TSPoints Resolve(TSReservedPoints rp)
    {
        if (lanes == null || rp.lane < 0 || rp.lane >= lanes.Length) return null;
        TSLaneInfo laneInfo = lanes[rp.lane];
        TSPoints[] points = rp.connector == -1 ? laneInfo.points
            : laneInfo.connectors != null && rp.connector < laneInfo.connectors.Length ? laneInfo.connectors[rp.connector].points : null;
        return points != null && rp.point >= 0 && rp.point < points.Length ? points[rp.point] : null;
    }
}
