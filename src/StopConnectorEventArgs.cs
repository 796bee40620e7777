/*
 * Event data holding a single TSPoints value, set in the constructor.
 */
using System;

public class StopConnectorEventArgs : EventArgs {
    public StopConnectorEventArgs (TSPoints point) {
        Point = point;
    }
    public TSPoints Point { get; private set; }
}
