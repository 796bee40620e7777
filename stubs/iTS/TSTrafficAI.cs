// Stand-in for the iTS traffic TSTrafficAI: the driver of a traffic car. Plain: it keeps the car's
// state (size, speed reported by the car, path position, stop flags, the players it detected) and the
// hooks the car and the spawner join (OnUpdateAI, UpdateCarSpeed, turn signals, far range, dead end);
// it does no sensing or path driving - controllerAI hands the car no steering and no throttle, and
// full brake while it is stopped.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TSTrafficAI : MonoBehaviour
{
    public delegate void UpdateAIDelegate(float steering, float brake, float throttle, bool isUpSideDown);
    public delegate void UpdateCarSpeedDelegate(out float carSpeed);
    public delegate void TurnSignalDelegate(bool isTurning);
    public delegate void DeadEndLaneReachedDelegate(object sender);

    /// <summary>Driving inputs for the car, every physics step.</summary>
    public UpdateAIDelegate OnUpdateAI;
    /// <summary>Asks the car for its speed (m/s).</summary>
    public UpdateCarSpeedDelegate UpdateCarSpeed;
    public TurnSignalDelegate OnTurnLeft;
    public TurnSignalDelegate OnTurnRight;
    /// <summary>Called by the spawner when the car is put away out of range.</summary>
    public Action OnFarRange;
    /// <summary>Raised with the car when its path ends on a lane with no connector.</summary>
    public event DeadEndLaneReachedDelegate DeadEndLaneReached;

    public TSLaneInfo.VehicleType myVehicleType;
    public Color myColor;
    public Transform myTransform;
    public Transform[] frontWheels;
    public Rigidbody[] bodies;

    public float carWidth;
    public float carDepth;
    public float carHeight;
    public float halfCarWidth;
    public float halfCarDepth;
    public float myLaneOffset;
    public float myLaneOffsetMin;
    public float myLaneOffsetMax;
    public float lengthMargin;
    public float lengthMarginMin;
    public float lengthMarginMax;
    public float[] kFriction;
    /// <summary>Deceleration the car can count on (friction times gravity).</summary>
    public float c;

    public AudioSource playerDetectedSoundAudioSource;
    public AudioClip[] playerDetectedSoundClips;
    public Animator playerDetectedAnimator;
    public string[] playerDetectedStates;
    public Animation playerDetectedAnimationController;
    public string[] playerDetectedAnimations;
    public bool canPlayPlayerDetectedAudio;
    public bool canPlayPlayerDetectedAnimator;
    public bool canPlayPlayerDetectedAnimation;

    /// <summary>Players' vehicles the car has detected around it.</summary>
    [NonSerialized] public List<GameObject> players = new List<GameObject>();
    /// <summary>Speeds the car must brake to ahead (curves, cars, stops).</summary>
    [NonSerialized] public List<float> brakeSpeeds = new List<float>();
    [NonSerialized] public TSPoints currenPoint;
    [NonSerialized] public TSLaneConnector currentConnector;
    public int previousWaypointCurve;
    public int nextPathIndex;
    public float segDistance;
    public int lane;

    public bool fullStop;
    public bool artificiallyStoppped;
    public bool ForcedRespawn;

    protected bool _Initialized;
    protected bool _calculationsEnabled;
    protected float _carSpeed;
    protected TSNavigation _navigateToWaypoints;

    /// <summary>The car's speed (m/s) as the car last reported it.</summary>
    public float CarSpeed => _carSpeed;

    public TSNavigation NavigateToWaypoints => _navigateToWaypoints;

    public virtual void Awake()
    {
        myTransform = transform;
        _navigateToWaypoints = GetComponent<TSNavigation>();
    }

    public virtual void Start()
    {
        _Initialized = true;
        _calculationsEnabled = true;
    }

    /// <summary>Shows (true) or hides the car and starts or stops its calculations.</summary>
    public void Enable(bool enable)
    {
        _calculationsEnabled = enable;
        gameObject.SetActive(enable);
    }

    public virtual void Pause()
    {
        artificiallyStoppped = true;
    }

    public virtual void Resume()
    {
        artificiallyStoppped = false;
    }

    /// <summary>Per-step bookkeeping before the inputs are worked out; the stand-in senses nothing.</summary>
    protected void GeneralCalculations()
    {
    }

    /// <summary>Hands the car its inputs: no steering or throttle, full brake while stopped.</summary>
    protected void controllerAI()
    {
        bool stopped = fullStop || artificiallyStoppped;
        if (OnUpdateAI != null) OnUpdateAI(0f, stopped ? 1f : 0f, 0f, false);
    }

    /// <summary>Centre of the front wheels (the steering reference); nothing to keep in the stand-in.</summary>
    protected void IRDSWheelsCenter()
    {
    }

    /// <summary>Half sizes from the car's size.</summary>
    protected void SetCarSizeAndReferencePoints()
    {
        halfCarWidth = carWidth / 2f;
        halfCarDepth = carDepth / 2f;
    }

    /// <summary>The sensor that detects players ahead; the stand-in detects nothing.</summary>
    protected void CreatePlayerSensor()
    {
    }

    /// <summary>Raises DeadEndLaneReached with this car.</summary>
    protected void OnDeadEndLaneReached()
    {
        DeadEndLaneReached?.Invoke(this);
    }
}
