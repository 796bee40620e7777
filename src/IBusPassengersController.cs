/*
 * Contract for a bus passenger flow controller that exposes stop-request state, passenger counts,
 * and events for flow start, entry, exit and the stop's final result.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public interface IBusPassengersController {
    bool IsRequestStop { get; }
    event Action<bool> OnStopRequested;
    event Action OnPassengersFlowStart;
    int PassengerCount { get; }
    int NumPassengersWaitingToExit { get; }
    event Action<int> OnNumPassengers;
    event Action OnPassengersExitFinished;
    event Action OnPassengerEnterFiniched;
    event Action<BusStopResult> OnPassengerFlowStop;
    bool WrongPosition { get; }
}
