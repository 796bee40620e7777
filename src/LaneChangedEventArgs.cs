/*
 * Event data for a lane change: the new lane, connector, point and lane direction, plus the
 * previous lane, connector and point indices.
 */
using UnityEngine;
public class LaneChangedEventArgs : System.EventArgs {
	public LaneChangedEventArgs (int previousLane, int previousConnector, int previousPoint, Vector3 previousDirection, int lane, int connector, int point, Vector3 laneDirection) {
		PreviousLane = previousLane;
		PreviousConnector = previousConnector;
		PreviousPoint = previousPoint;
		Lane = lane;
		Connector = connector;
		Point = point;
		LaneDirection = laneDirection;
	}
	/// <summary>
	/// The previous lane, connector and point stay at 0 unless set later through their public
	/// setters.
	/// </summary>
	public LaneChangedEventArgs (int lane, int connector, int point, Vector3 laneDirection) {
		Lane = lane;
		Connector = connector;
		Point = point;
		LaneDirection = laneDirection;
	}
	public int Lane { get; private set; }
	public int Connector { get; private set; }
	public int Point { get; private set; }
	public Vector3 LaneDirection { get; private set; }
	public int PreviousLane { get; set; }
	public int PreviousConnector { get; set; }
	public int PreviousPoint { get; set; }
}
