using System;
using System.Linq;
using TellaDor.Services;
using UnityEngine;
using Zenject;

/// <summary>
/// The passengers of the user's bus. A stop request from the instructor's panel has a rider wait
/// to get off; when the bus is ready at a stop, the passenger flow runs: the riders waiting get
/// off, then the stop's passengers board and the stop is left empty. A bus whose doors do not face
/// the stop is in a wrong position, and its flow ends wrong without anyone getting on or off.
/// </summary>
public class BusPassengersController : MonoBehaviour, IBusPassengersController
{
    private ITrafficService _trafficService;
    private IInputService _inputService;

    public bool IsRequestStop { get; private set; }
    public int PassengerCount { get; private set; }
    public int NumPassengersWaitingToExit { get; private set; }
    public bool WrongPosition { get; private set; }

    public event Action<bool> OnStopRequested;
    public event Action OnPassengersFlowStart;
    public event Action<int> OnNumPassengers;
    public event Action OnPassengersExitFinished;
    public event Action OnPassengerEnterFiniched;
    public event Action<BusStopResult> OnPassengerFlowStop;

    [Inject]
    private void Initialize(ITrafficService trafficService, IInputService inputService)
    {
        _trafficService = trafficService;
        _inputService = inputService;
        _trafficService.OnBusStopEvent += OnBusStopEvent;
        _inputService.SubscribeButtonPressed(OnStopRequestPressed, RewiredActions.Traffic_BusStopRequest);
    }

    private void OnDestroy()
    {
        if (_trafficService != null)
        {
            _trafficService.OnBusStopEvent -= OnBusStopEvent;
        }
        if (_inputService != null)
        {
            _inputService.UnsubscribeButtonPressed(OnStopRequestPressed, RewiredActions.Traffic_BusStopRequest);
        }
    }

    /// <summary>
    /// A request while one is pending changes nothing.
    /// </summary>
    private void OnStopRequestPressed(InputEventData inputEventData)
    {
        if (IsRequestStop)
        {
            return;
        }
        IsRequestStop = true;
        NumPassengersWaitingToExit = Mathf.Min(1, PassengerCount);
        if (OnStopRequested != null)
        {
            OnStopRequested(true);
        }
    }

    private void OnBusStopEvent(TBusStopEventType eventType, IBusStop busStop)
    {
        if (eventType == TBusStopEventType.OnReady)
        {
            RunPassengerFlow(busStop);
        }
    }

    private void RunPassengerFlow(IBusStop busStop)
    {
        if (OnPassengersFlowStart != null)
        {
            OnPassengersFlowStart();
        }

        // A door whose ray finds no bus gives -1.
        WrongPosition = busStop.BusDistance().Any(distance => distance < 0f);
        if (WrongPosition)
        {
            EndFlow(BusStopResult.BusStopFinishedWrong);
            return;
        }

        PassengerCount -= NumPassengersWaitingToExit;
        NumPassengersWaitingToExit = 0;
        RaiseNumPassengers();
        if (OnPassengersExitFinished != null)
        {
            OnPassengersExitFinished();
        }

        PassengerCount += busStop.PassengersCount;
        busStop.EmptyBusStop();
        RaiseNumPassengers();
        if (OnPassengerEnterFiniched != null)
        {
            OnPassengerEnterFiniched();
        }

        if (IsRequestStop)
        {
            IsRequestStop = false;
            if (OnStopRequested != null)
            {
                OnStopRequested(false);
            }
        }
        EndFlow(BusStopResult.BusStopFinishedOk);
    }

    private void RaiseNumPassengers()
    {
        if (OnNumPassengers != null)
        {
            OnNumPassengers(PassengerCount);
        }
    }

    private void EndFlow(BusStopResult result)
    {
        if (OnPassengerFlowStop != null)
        {
            OnPassengerFlowStop(result);
        }
    }
}
