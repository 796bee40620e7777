/*
 * Tracks the lane or connector point this object is nearest to and the direction of travel there,
 * and raises events when the object moves on. Start calls Initialize with the scene's manager,
 * which stores it and runs a full search; Update waits until that is done. FindNearestPoint checks
 * only the current point's nearby points and works out the direction from each new point. When the
 * object is far from every point it falls back to a full search. VehicleRespawn recomputes the
 * direction for the current indices and raises a forced-update event.
 */
using UnityEngine;

public class SMKTrafficPlayerFinder : TSPlayerFinder
{
    private bool _initialized;
    private Vector3 _laneDirection;

    public void OnDrawGizmosSelected()
    {
        if (Application.isPlaying)
        {
            Gizmos.color = Color.magenta;
            // Drawn only in play mode, because myTransform and currentPoint are set during
            // initialization.
            Gizmos.DrawLine(myTransform.position, currentPoint.point);
            Gizmos.DrawWireSphere(currentPoint.point, 4);
            Gizmos.color = Color.yellow;
            Gizmos.DrawRay(transform.position, _laneDirection.normalized * 5);
            Gizmos.DrawRay(transform.position, transform.forward * 5);
        }
    }

    public void Initialize(TSMainManager currentManager)
    {
        manager = currentManager;
        myTransform = transform;
        GetNearestPointBruteSearch();
        _initialized = true;
    }

    protected void UpdateLaneInfo()
    {
        // A connectorFound of -1 means the point lies on the lane itself rather than on one of its
        // connectors.
        if (connectorFound != -1)
        {
            // The last point has no successor, so the index is clamped and the direction comes
            // from the previous point. With 5 points and pointFound 6, the index becomes 4 and the
            // direction is point 4 minus point 3.
            if (pointFound >= manager.lanes[laneFound].connectors[connectorFound].points.Length - 1)
            {
                pointFound = manager.lanes[laneFound].connectors[connectorFound].points.Length - 1;
                _laneDirection = manager.lanes[laneFound].connectors[connectorFound].points[pointFound].point -
                                 manager.lanes[laneFound].connectors[connectorFound].points[pointFound - 1].point;
            }
            else
            {
                _laneDirection = manager.lanes[laneFound].connectors[connectorFound].points[pointFound + 1].point -
                                 manager.lanes[laneFound].connectors[connectorFound].points[pointFound].point;
            }
        }
        else
        {
            if (pointFound >= manager.lanes[laneFound].points.Length - 1)
            {
                pointFound = manager.lanes[laneFound].points.Length - 1;
                _laneDirection = manager.lanes[laneFound].points[pointFound].point -
                                 manager.lanes[laneFound].points[pointFound - 1].point;
            }
            else
            {
                _laneDirection = manager.lanes[laneFound].points[pointFound + 1].point -
                                 manager.lanes[laneFound].points[pointFound].point;
            }
        }

        // This event is raised even when the indices are unchanged, so listeners can resync after
        // VehicleRespawn.
        OnForcedLaneUpdating(new LaneChangedEventArgs(
            laneFound,
            connectorFound,
            pointFound,
            _laneDirection
        ));
    }

    public void VehicleRespawn()
    {
        UpdateLaneInfo();
    }

    protected override void Start()
    {
        Initialize(FindObjectOfType<TSMainManager>());
    }

    protected override void Update()
    {
        if (!_initialized) return;
        base.Update();
    }

    protected override void FindNearestPoint()
    {
        // Distances here are squared, so the thresholds 7 and 800 below correspond to about 2.6
        // and 28.3 units.
        var sqrMagnitude = (currentPoint.point - myTransform.position).sqrMagnitude;
        newPoint = currentPoint;
        // The old indices and direction are saved before the search so the lane-changed event can
        // report the old location next to the new one.
        var previousLaneChanged = laneFound;
        var previousConnectorChanged = connectorFound;
        var previousPointChanged = pointFound;
        var beforeLaneDirection = _laneDirection;
        for (var cont = 0; cont < currentPoint.nearbyPoints.Length; cont++)
        {
            var potencialLaneId = currentPoint.nearbyPoints[cont].lane;
            var potencialConnectorId = currentPoint.nearbyPoints[cont].connector;
            var potencialPointId = currentPoint.nearbyPoints[cont].pointIndex;

            // sqrMagnitude is passed through each call, starting from the distance to the current
            // point.
            sqrMagnitude = GetNewDistance(potencialLaneId, potencialConnectorId, potencialPointId, sqrMagnitude);
        }

        if (currentPoint != newPoint)
        {
            // Uses connector points when the new point is on a connector, lane points otherwise.
            if (connectorFound != -1)
            {
                var connectorPoints = manager.lanes[laneFound].connectors[connectorFound].points;
                if (pointFound >= connectorPoints.Length - 1)
                {
                    pointFound = connectorPoints.Length - 1;
                    _laneDirection = connectorPoints[pointFound].point - connectorPoints[pointFound - 1].point;
                }
                else
                {
                    _laneDirection = connectorPoints[pointFound + 1].point - connectorPoints[pointFound].point;
                }
            }
            else if (pointFound >= manager.lanes[laneFound].points.Length - 1)
            {
                pointFound = manager.lanes[laneFound].points.Length - 1;
                _laneDirection = manager.lanes[laneFound].points[pointFound].point -
                                 manager.lanes[laneFound].points[pointFound - 1].point;
            }
            else
            {
                _laneDirection = manager.lanes[laneFound].points[pointFound + 1].point -
                                 manager.lanes[laneFound].points[pointFound].point;
            }

            // The lane-changed event fires only when the new point is within a squared distance of
            // 7. A switch to a farther point updates the indices without raising it.
            if (sqrMagnitude <= 7)
                OnLaneChanged(new LaneChangedEventArgs(
                        previousLaneChanged,
                        previousConnectorChanged,
                        previousPointChanged,
                        beforeLaneDirection,
                        laneFound,
                        connectorFound,
                        pointFound,
                        _laneDirection)
                );
        }

        currentPoint = newPoint;
        CurrentDistanceToPoint = sqrMagnitude;
        // At a squared distance of 800 or more, the search over nearby points gives way to
        // GetNearestPointBruteSearch.
        if (CurrentDistanceToPoint >= 800) GetNearestPointBruteSearch();
    }
}
