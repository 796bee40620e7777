/*
 * Event data holding a TSLaneInfo and a connector index, both set when the object is constructed.
 */
using System;

public class YieldConnectorEventArgs : EventArgs {
    public YieldConnectorEventArgs (TSLaneInfo laneInfo, int connectorIndex) {
        LaneInfo = laneInfo;
        ConnectorIndex = connectorIndex;
    }
    public TSLaneInfo LaneInfo { get; private set; }
    public int ConnectorIndex { get; private set; }
}
