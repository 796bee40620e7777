/*
 * Declares a bus stop result and a bus stop contract that is initialized with a traffic service
 * and reports its id, passengers, occupancy, bus distances and readiness.
 */
using TellaDor.Services;
using UnityEngine;
using UnityEngine.Events;

public enum BusStopResult {
    BusStopFinishedOk,
    BusStopFinishedWrong
}

public interface IBusStop {
    void InitializeBusStop(ITrafficService trafficService);
    
    int ID();
    
    int PassengersCount { get; }

    bool Occupied();

    float[] BusDistance();

    void FillBusStop();

    void EmptyBusStop();

    bool IsReady();

    event BusStopEventHandler OnBusStopEvent;
}
