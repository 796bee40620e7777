/*
 * Tracks the player's vehicle at a bus stop through three groups of trigger colliders, counting
 * Player colliders in each group and raising OnBusStopEvent when the vehicle enters or leaves the
 * stop or becomes ready or not ready. InitializeBusStop must be called first. It wires the trigger
 * handlers and briefly lets a catcher trigger collect passenger objects tagged TrafficCar. It then
 * registers the stop with the traffic service. The passenger count is all or nothing: EmptyBusStop
 * sets it to zero and FillBusStop sets it to the capacity, and each also hides or shows every
 * collected passenger object.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class BusStop : MonoBehaviour, IBusStop
{
    private int _capacity = 10;
    private int _passengers = 0;
    private bool _ready = false;

    public RigidBodyObservable[] _readyTriggers;
    public RigidBodyObservable[] _notReadyTriggers;
    public RigidBodyObservable[] _busStopTrigger;

    public RigidBodyObservable _passengerCatcher;

    /// <summary>
    /// PickPassenger adds to this list at run time, alongside any objects assigned in the
    /// inspector, and EmptyBusStop and FillBusStop switch all of them together.
    /// </summary>
    [SerializeField]
    private List<GameObject> _passengersGO = new List<GameObject>();

    public Transform[] _BusDoors;

    public event TellaDor.Services.BusStopEventHandler OnBusStopEvent;

    TellaDor.Services.ITrafficService _trafficService;

    /// <summary>
    /// Handlers are attached here and never detached, so calling this twice counts each trigger
    /// event twice. EmptyBusStop runs before the timer fires, so the count is zero while the
    /// catcher works and passenger objects caught in that window are deactivated.
    /// </summary>
    public void InitializeBusStop(TellaDor.Services.ITrafficService trafficService)
    {
        _trafficService = trafficService;

        foreach (RigidBodyObservable r in _readyTriggers)
        {
            r.OnTriggerEnterObserver += OnReadyTriggerEnter;
            r.OnTriggerExitObserver += OnReadyTriggerExit;
        }

        foreach (RigidBodyObservable r in _notReadyTriggers)
        {
            r.OnTriggerEnterObserver += OnNotReadyTriggerEnter;
            r.OnTriggerExitObserver += OnNotReadyTriggerExit;
        }

        foreach (RigidBodyObservable r in _busStopTrigger)
        {
            r.OnTriggerEnterObserver += OnBusStopTriggerEnter;
            r.OnTriggerExitObserver += OnBusStopTriggerExit;
        }

        if (_passengerCatcher != null)
        {
            _passengerCatcher.OnTriggerStayObserver += PickPassenger;
        }

        // Invoke calls the method by name after 0.1 seconds of game time, so the catcher collects
        // for that long before it is disabled and the stop is registered.
        Invoke("StopPickingPassengers", 0.1F);

        EmptyBusStop();

    }

    public int PassengersCount
    {
        get
        {
            return _passengers;
        }
    }

    /// <summary>
    /// Returns one entry per door. Each entry is the distance along the door's forward axis to the
    /// first hit on the P_UserVehicle layer within 3 units, or -1 when nothing is hit. For example,
    /// a vehicle 1.2 units in front of door 0 and nothing at door 1 gives [1.2, -1].
    /// </summary>
    public float[] BusDistance()
    {
        float[] distances = new float[_BusDoors.Length];

        int i = 0;
        RaycastHit hit;
        bool didHit;
        Transform t;

        for (; i < _BusDoors.Length; i++)
        {
            t = _BusDoors[i];

            didHit = Physics.Raycast(t.position, t.forward, out hit, 3F, 1 << LayerMask.NameToLayer("P_UserVehicle"));

            distances[i] = didHit ? hit.distance : -1;
        }

        return distances;
    }

    public void EmptyBusStop()
    {
        _passengers = 0;

        foreach (GameObject g in _passengersGO)
        {
            g.SetActive(false);
        }
    }

    public void FillBusStop()
    {
        _passengers = _capacity;

        foreach (GameObject g in _passengersGO)
        {
            g.SetActive(true);
        }
    }

    public int ID()
    {
        // Always throws NotSupportedException, so callers cannot get an ID from this stop.
        throw new System.NotSupportedException();
    }

    public bool Occupied()
    {
        return _passengers > 0;
    }


    int elementsOnReadyTrigger = 0;
    int elementsOnNotReadyTrigger = 0;
    int elementsOnBusStopTrigger = 0;

    /// <summary>
    /// Recomputes readiness from the counters and raises OnReady or OnNotReady only when the value
    /// flips. Ready needs more than one Player collider inside the ready triggers and none inside
    /// the not-ready triggers. Counts of 2 and 0 give true, while 2 and 1, or 1 and 0, give false.
    /// Every trigger handler calls this after changing a count.
    /// </summary>
    public bool IsReady()
    {
        bool readyTrigger = elementsOnReadyTrigger > 1;
        bool notReady = elementsOnNotReadyTrigger > 0;

        bool old = _ready;

        _ready = readyTrigger && !notReady;

        if (old != _ready)
        {
            var eventType = _ready ? TellaDor.Services.TBusStopEventType.OnReady : TellaDor.Services.TBusStopEventType.OnNotReady;
            if (OnBusStopEvent != null) OnBusStopEvent(eventType, this);
            Debug.Log(eventType.ToString());
        }

        return _ready;
    }


    private void OnReadyTriggerEnter(Collider col, GameObject self)
    {
        if (col.tag == "Player")
        {
            ++elementsOnReadyTrigger;
            IsReady();
        }
    }

    private void OnReadyTriggerExit(Collider col, GameObject self)
    {
        if (col.tag == "Player")
        {
            --elementsOnReadyTrigger;
            IsReady();
        }
    }

    private void OnNotReadyTriggerEnter(Collider col, GameObject self)
    {
        if (col.tag == "Player")
        {
            ++elementsOnNotReadyTrigger;
            IsReady();
        }
    }

    private void OnNotReadyTriggerExit(Collider col, GameObject self)
    {
        if (col.tag == "Player")
        {
            --elementsOnNotReadyTrigger;
            IsReady();
        }
    }

    private void OnBusStopTriggerEnter(Collider col, GameObject self)
    {
        if(col.tag == "Player")
        {
            // OnStopEnter fires only for the first Player collider, while the count is still zero
            // before the increment; later overlapping colliders only raise the count.
            if(elementsOnBusStopTrigger == 0 && OnBusStopEvent != null)
            {
                OnBusStopEvent(TellaDor.Services.TBusStopEventType.OnStopEnter, this);
            }

            ++elementsOnBusStopTrigger;
            IsReady();
        }
    }

    private void OnBusStopTriggerExit(Collider col, GameObject self)
    {
        if(col.tag == "Player")
        {
            // The count is decremented before the check below, so OnStopExit fires only once the
            // last Player collider has left.
            --elementsOnBusStopTrigger;
            IsReady();

            if (elementsOnBusStopTrigger == 0 && OnBusStopEvent != null)
            {
                OnBusStopEvent(TellaDor.Services.TBusStopEventType.OnStopExit, this);
            }
        }
    }

    /// <summary>
    /// Runs on every physics step a collider stays inside the catcher. Each TrafficCar-tagged
    /// collider adds its parent object, which is shown only if the stop currently has passengers.
    /// Destroying the collider component takes it out of the trigger, so the same collider is not
    /// added again on later steps.
    /// </summary>
    private void PickPassenger(Collider col, GameObject self)
    {
        if(col.gameObject.tag == "TrafficCar")
        {
            _passengersGO.Add(col.transform.parent.gameObject);           
            col.transform.parent.gameObject.SetActive(_passengers > 0);
            Debug.Log("Añadido pasajero: " + _passengersGO.Count + ". " + col.gameObject.name);

            Destroy(col);
        }
    }

    /// <summary>
    /// Runs once from the timer set in InitializeBusStop and uses the traffic service stored by
    /// that call.
    /// </summary>
    private void StopPickingPassengers()
    {
        if (_passengerCatcher)
        {
            _passengerCatcher.gameObject.SetActive(false);
        }

        _trafficService.RegisterBusStop(this);
        _trafficService.BusStopReady();
    }
}
