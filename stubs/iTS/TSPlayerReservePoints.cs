// Stand-in for the iTS traffic TSPlayerReservePoints: the player's vehicle holds the road point it is
// on (found by the TSPlayerFinder beside it) under its id, so traffic treats it as taken, and gives
// points it has left back every unReservePointTimeInterval seconds. Ahead of it on its lane, as far
// as it can brake (speed^2 / 2c, at least to the next point), it finds the connectors at the lane's
// end: once per lane, StopConnectorFound (sender, StopConnectorEventArgs(first point)) for a user's
// stop and TrafficLightFound (sender, TrafficLightEventArgs(lane's light, point)) for one closed by
// the lane's light.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TSPlayerReservePoints : MonoBehaviour
{
    public TSMainManager manager;
    public TSPlayerFinder playerFinder;
    public Transform myTransform;
    public Rigidbody carBody;
    public int ID;
    public float unReservePointTimeInterval = 1f;
    /// <summary>Deceleration the player's vehicle is expected to manage (friction times gravity).</summary>
    public float c;
    public WaitForSeconds w;
    /// <summary>Set when the player took a point from a car it had right of way over.</summary>
    public bool AllowedReserveAfterPriority { get; set; }

    public TSEventSlot StopConnectorFound { get; set; } = new TSEventSlot();
    public TSEventSlot TrafficLightFound { get; set; } = new TSEventSlot();

    private readonly List<TSPoints> _reserved = new List<TSPoints>();
    private int _signalsFoundOnLane = -1;

    public int Id => ID;

    private void Awake()
    {
        playerFinder = GetComponent<TSPlayerFinder>();
    }

    protected virtual void Start()
    {
        if (manager == null) manager = FindObjectOfType<TSMainManager>();
        ID = GetInstanceID();
        myTransform = transform;
        carBody = GetComponent<Rigidbody>();
        w = new WaitForSeconds(unReservePointTimeInterval);
        StartCoroutine(EveryFrame(UnReservePoints()));
    }

    private void Update()
    {
        if (playerFinder == null || playerFinder.currentPoint == null) return;
        ReservePoints();
        FindSignalsAhead();
    }

    /// <summary>The stop and the traffic light of the connectors at the end of the player's lane, once
    /// that end is within its braking distance.</summary>
    private void FindSignalsAhead()
    {
        if (manager == null || manager.lanes == null) return;
        if (playerFinder.connectorFound != -1)
        {
            _signalsFoundOnLane = -1;
            return;
        }
        int lane = playerFinder.laneFound;
        TSLaneInfo info = manager.lanes[lane];
        if (lane == _signalsFoundOnLane || info.connectors == null) return;
        float speed = carBody != null ? carBody.velocity.magnitude : 0f;
        float reach = (c > 0f ? speed * speed / (2f * c) : 0f) + playerFinder.currentPoint.distanceToNextPoint;
        float ahead = 0f;
        for (int p = playerFinder.pointFound; p < info.points.Length - 1; p++) ahead += info.points[p].distanceToNextPoint;
        if (ahead > reach) return;
        _signalsFoundOnLane = lane;
        TSLaneConnector stop = Array.Find(info.connectors, connector => connector.userForcedStop && connector.points != null && connector.points.Length > 0);
        if (stop != null)
            StopConnectorFound.RaiseNew(this, stop.points[0]);
        if (info.trafficLight != null && Array.Exists(info.connectors, connector => connector.connectorReservedByTrafficLight))
            TrafficLightFound.RaiseNew(this, info.trafficLight, playerFinder.pointFound);
    }

    /// <summary>Holds the point the player is on, unless a traffic car holds it.</summary>
    protected virtual void ReservePoints()
    {
        TSPoints point = playerFinder.currentPoint;
        if (point == null || point.reservationID == ID || point.reservationID != 0) return;
        point.reservationID = ID;
        _reserved.Add(point);
    }

    /// <summary>Every unReservePointTimeInterval seconds, gives back the held points other than the
    /// current one. A routine of float steps (each yield waits one frame).</summary>
    protected IEnumerator<float> UnReservePoints()
    {
        while (true)
        {
            float until = Time.time + unReservePointTimeInterval;
            while (Time.time < until) yield return 0f;
            TSPoints current = playerFinder != null ? playerFinder.currentPoint : null;
            for (int i = _reserved.Count - 1; i >= 0; i--)
            {
                if (_reserved[i] == current) continue;
                if (_reserved[i].reservationID == ID) _reserved[i].reservationID = 0;
                _reserved.RemoveAt(i);
            }
        }
    }

    private static IEnumerator EveryFrame(IEnumerator<float> routine)
    {
        while (routine.MoveNext()) yield return null;
    }
}
