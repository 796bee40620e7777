// Stand-in for the iTS traffic TSTrafficSpawner: the pool of traffic cars around the player (the
// object it sits on) with its settings - how many cars, the despawn band, the lane network, the
// parking position of unused cars, traffic volumes and event triggers. Plain list logic: cars are
// added to the pool and removed from the road by the project's spawner or the service; the stand-in
// spawns no cars of its own and moves none.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TSTrafficSpawner : MonoBehaviour
{
    /// <summary>A point of interest that a traffic car is handed to when the pool is filled.</summary>
    [Serializable]
    public class CarEventTrigger
    {
        public TSTrafficAI car;
    }

    public TSMainManager manager;
    /// <summary>Build the pool on Start; otherwise the owner calls InitializeMe.</summary>
    public bool initializeOnStart = true;
    /// <summary>Cars on the road at once.</summary>
    public int amount = 10;
    /// <summary>Cars in the pool.</summary>
    public int totalAmountOfCars;
    /// <summary>Cars farther than maxDistance (plus or minus offset) from the player are put away.</summary>
    public float maxDistance = 100f;
    public float offset = 10f;
    public float maxDistanceSQRMax;
    public float maxDistanceSQRMin;
    /// <summary>No car is placed nearer to the player than this at the start.</summary>
    public float initialNotSpawningRadius;
    public float respawnAltitude;
    public Vector3 globalPointOffset;
    /// <summary>Where unused cars are parked.</summary>
    public Vector3 unusedCarsPosition = new Vector3(0f, -1000f, 0f);
    public bool weHaveEventTriggers;
    public CarEventTrigger[] eventTriggers;

    [NonSerialized] public TSTrafficAI[] trafficCars;
    [NonSerialized] public Transform[] trafficCarsTransform;
    [NonSerialized] public bool[] trafficCarsFarIndexes;
    [NonSerialized] public Vector3[] trafficCarsPositions;
    [NonSerialized] public TSTrafficVolume[] trafficVolumes;
    [NonSerialized] public Transform trafficCarsParent;
    /// <summary>The player's position (this object's), kept every frame.</summary>
    [NonSerialized] public Vector3 myPosition;
    [NonSerialized] public bool close;

    protected int currentVolume = -1;
    protected int _totalFarCars;
    private int _carsAdded;
    private bool _initialized;

    public int Amount
    {
        get => amount;
        set => amount = value;
    }

    public TSTrafficAI[] TrafficCars => trafficCars;

    protected virtual void Awake()
    {
        if (manager == null) manager = FindObjectOfType<TSMainManager>();
    }

    protected virtual void OnEnable()
    {
    }

    private void Start()
    {
        if (initializeOnStart) InitializeMe();
    }

    /// <summary>Creates the parent of the pool's cars and fills the pool.</summary>
    public void InitializeMe()
    {
        myPosition = transform.position;
        trafficCarsParent = new GameObject("Traffic Cars").transform;
        _carsAdded = 0;
        _totalFarCars = 0;
        AddCarsStart();
    }

    /// <summary>Fills the pool; the stand-in has no cars of its own, so the pool stays empty.</summary>
    protected virtual void AddCarsStart()
    {
        maxDistanceSQRMax = (maxDistance + offset) * (maxDistance + offset);
        maxDistanceSQRMin = (maxDistance - offset) * (maxDistance - offset);
        trafficCars = new TSTrafficAI[0];
        trafficCarsTransform = new Transform[0];
        trafficCarsFarIndexes = new bool[0];
        trafficCarsPositions = new Vector3[0];
        Initialize();
    }

    /// <summary>The pool is ready; from now on Update keeps the positions.</summary>
    protected void Initialize()
    {
        _initialized = true;
    }

    /// <summary>Keeps the player's position and the cars' positions.</summary>
    protected virtual void Update()
    {
        myPosition = transform.position;
        if (!_initialized || trafficCarsTransform == null) return;
        for (int i = 0; i < trafficCarsTransform.Length && i < trafficCarsPositions.Length; i++)
        {
            if (trafficCarsTransform[i] != null) trafficCarsPositions[i] = trafficCarsTransform[i].position;
        }
    }

    public virtual GameObject InstantiateVehicle(GameObject gameObject)
    {
        return Instantiate(gameObject, trafficCarsParent);
    }

    /// <summary>Readies a new car's components; the stand-in's cars need nothing.</summary>
    protected virtual void InitializeVehicle(ref GameObject car)
    {
    }

    /// <summary>Puts the car in the next free place of the pool.</summary>
    protected void AddTrafficCar(ref TSTrafficAI car)
    {
        if (trafficCars == null || _carsAdded >= trafficCars.Length) return;
        trafficCars[_carsAdded] = car;
        trafficCarsTransform[_carsAdded] = car.transform;
        _carsAdded++;
    }

    /// <summary>Takes the car off the road: hidden, its points freed, out of its volume, counted far.</summary>
    protected virtual void RemoveCar(int carIndex)
    {
        TSTrafficAI car = trafficCars[carIndex];
        if (car == null) return;
        if (car.NavigateToWaypoints != null) car.NavigateToWaypoints.UnreserveAll(true, false);
        if (trafficVolumes != null)
        {
            foreach (TSTrafficVolume volume in trafficVolumes)
            {
                if (volume != null) volume.carsOnThisSection.Remove(car);
            }
        }
        car.Enable(false);
        if (!trafficCarsFarIndexes[carIndex])
        {
            trafficCarsFarIndexes[carIndex] = true;
            _totalFarCars++;
        }
    }

    /// <summary>The box around the car's objects (their positions).</summary>
    protected Bounds CarSize(GameObject car)
    {
        var bounds = new Bounds(car.transform.position, Vector3.zero);
        foreach (Transform t in car.GetComponentsInChildren<Transform>(true)) bounds.Encapsulate(t.position);
        return bounds;
    }

    /// <summary>False when the position is in a traffic volume that is full; volume is the index of
    /// the volume containing it, or -1.</summary>
    protected bool CheckTrafficVolume(out int volume, Vector3 position)
    {
        volume = -1;
        if (trafficVolumes == null) return true;
        for (int i = 0; i < trafficVolumes.Length; i++)
        {
            if (trafficVolumes[i] != null && trafficVolumes[i].Contains(position))
            {
                volume = i;
                return trafficVolumes[i].HasRoom;
            }
        }
        return true;
    }

    /// <summary>Hands the car to the event trigger of that index, if there is one.</summary>
    protected void AssignCarToEvenTrigger(TSTrafficAI car, int index)
    {
        if (!weHaveEventTriggers || eventTriggers == null || index < 0 || index >= eventTriggers.Length) return;
        eventTriggers[index].car = car;
    }
}
