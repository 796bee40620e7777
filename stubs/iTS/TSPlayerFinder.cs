// Stand-in for the iTS traffic TSPlayerFinder: finds the point of the road network nearest to the
// player (the object it sits on) - by a search of every lane and connector point, then each frame
// among the current point's nearby points - and keeps its lane, connector (-1: on the lane itself),
// point and squared distance. LaneChanged (sender, LaneChangedEventArgs) and ForcedLaneUpdating
// (LaneChangedEventArgs) are raised by the finder's owner through OnLaneChanged/OnForcedLaneUpdating.
using System;
using UnityEngine;

public class TSPlayerFinder : MonoBehaviour
{
    public TSMainManager manager;
    public Transform myTransform;
    [NonSerialized] public TSPoints currentPoint;
    [NonSerialized] public TSPoints newPoint;
    public int laneFound;
    public int connectorFound = -1;
    public int pointFound;
    /// <summary>Squared distance within which the player counts as on its point.</summary>
    [SerializeField] private float distanceMargin = 25f;

    public TSEventSlot LaneChanged { get; set; } = new TSEventSlot();
    public TSEventSlot ForcedLaneUpdating { get; set; } = new TSEventSlot();

    /// <summary>Squared distance from the player to its point.</summary>
    public float CurrentDistanceToPoint { get; set; }

    public float DistanceMargin
    {
        get => distanceMargin;
        set => distanceMargin = value;
    }

    protected virtual void Start()
    {
        if (manager == null) manager = FindObjectOfType<TSMainManager>();
        myTransform = transform;
        GetNearestPointBruteSearch();
    }

    protected virtual void Update()
    {
        if (currentPoint == null || manager == null || manager.lanes == null) return;
        FindNearestPoint();
    }

    /// <summary>Moves to the nearest of the current point and its nearby points (the whole network when the
    /// point lists none).</summary>
    protected virtual void FindNearestPoint()
    {
        if (currentPoint.nearbyPoints == null || currentPoint.nearbyPoints.Length == 0)
        {
            GetNearestPointBruteSearch();
            return;
        }
        float sqrMagnitude = (currentPoint.point - myTransform.position).sqrMagnitude;
        newPoint = currentPoint;
        foreach (TSPoints.PointReference p in currentPoint.nearbyPoints)
            sqrMagnitude = GetNewDistance(p.lane, p.connector, p.pointIndex, sqrMagnitude);
        currentPoint = newPoint;
        CurrentDistanceToPoint = sqrMagnitude;
    }

    /// <summary>Searches every point of the network for the nearest one.</summary>
    protected void GetNearestPointBruteSearch()
    {
        if (manager == null || manager.lanes == null || myTransform == null) return;
        float best = float.MaxValue;
        newPoint = null;
        for (int l = 0; l < manager.lanes.Length; l++)
        {
            TSLaneInfo lane = manager.lanes[l];
            if (lane == null) continue;
            if (lane.points != null)
                for (int p = 0; p < lane.points.Length; p++) best = GetNewDistance(l, -1, p, best);
            if (lane.connectors != null)
                for (int c = 0; c < lane.connectors.Length; c++)
                {
                    TSPoints[] points = lane.connectors[c].points;
                    if (points == null) continue;
                    for (int p = 0; p < points.Length; p++) best = GetNewDistance(l, c, p, best);
                }
        }
        if (newPoint == null) return;
        currentPoint = newPoint;
        CurrentDistanceToPoint = best;
    }

    /// <summary>If that point is nearer than sqrMagnitude, it becomes the point found (newPoint, laneFound,
    /// connectorFound, pointFound); returns the smaller squared distance.</summary>
    protected float GetNewDistance(int lane, int connector, int point, float sqrMagnitude)
    {
        if (lane < 0 || lane >= manager.lanes.Length) return sqrMagnitude;
        TSLaneInfo info = manager.lanes[lane];
        TSPoints[] points = connector == -1 ? info.points
            : info.connectors != null && connector >= 0 && connector < info.connectors.Length ? info.connectors[connector].points : null;
        if (points == null || point < 0 || point >= points.Length) return sqrMagnitude;
        float d = (points[point].point - myTransform.position).sqrMagnitude;
        if (d >= sqrMagnitude) return sqrMagnitude;
        newPoint = points[point];
        laneFound = lane;
        connectorFound = connector;
        pointFound = point;
        return d;
    }

    protected void OnLaneChanged(EventArgs e)
    {
        LaneChanged.Raise(this, e);
    }

    protected void OnForcedLaneUpdating(EventArgs e)
    {
        ForcedLaneUpdating.Raise(e);
    }
}
