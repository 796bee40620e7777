/*
 * Event data pairing a TSTrafficLight with an integer node; both are set once in the constructor.
 */
using System;

public class TrafficLightEventArgs : EventArgs {
    public TrafficLightEventArgs (TSTrafficLight trafficLight, int node) {
        TrafficLight = trafficLight;
        this.node = node;
    }
    public TSTrafficLight TrafficLight { get; private set; }
    public int node { get; private set; }
}
