/*
 * Traffic AI whose setup runs only when Initialize is called, since Awake and Start are left
 * empty. FixedUpdate does nothing until _Initialized and _calculationsEnabled are both set. After
 * that it reads the car speed through the optional UpdateCarSpeed delegate, then runs the base
 * calculations and the controller. Pause and Resume switch the artificial-stop flag.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class SMKTrafficAI : TSTrafficAI
{
    private bool _initializeOnStart;
    private int _crossingEntities;

    public bool InitializeOnStart
    {
        get => _initializeOnStart;
        set => _initializeOnStart = value;
    }
    
    public override void Awake()
    {
    }

    public override void Start()
    {
    }

    public void FixedUpdate()
    {
        if (_Initialized && _calculationsEnabled)
        {
            if (UpdateCarSpeed != null) UpdateCarSpeed(out _carSpeed);
            GeneralCalculations();
            controllerAI();
        }
    }

    public void Initialize()
    {
        myColor = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
        myTransform = transform;
        _navigateToWaypoints = gameObject.GetComponent<TSNavigation>();
        IRDSWheelsCenter();
        bodies = GetComponentsInChildren<Rigidbody>();
        myLaneOffset = Random.Range(myLaneOffsetMin, myLaneOffsetMax);

        canPlayPlayerDetectedAudio = playerDetectedSoundAudioSource != null &&
                                     (playerDetectedSoundClips.Length > 0 ||
                                      playerDetectedSoundAudioSource.clip != null);
        canPlayPlayerDetectedAnimator =
            playerDetectedAnimator != null && playerDetectedStates.Length > 0;
        canPlayPlayerDetectedAnimation =
            playerDetectedAnimationController != null && playerDetectedAnimations.Length > 0;
        lengthMargin = Random.Range(lengthMarginMin, lengthMarginMax);
        
        SetCarSizeAndReferencePoints();

        CreatePlayerSensor();
        // Everything above runs again on each call, rerandomizing color, lane offset and length
        // margin. The friction setup below runs only on the first call.
        if (_Initialized) return;
        _Initialized = true;

        var kinematicBodyIndex = 1;
        halfCarWidth = carWidth / 2f;
        halfCarDepth = carDepth / 2f;
        kFriction = new float[2];
        kFriction[0] = 1;
        kFriction[1] = 0.4f;
        // Index 1 picks a friction factor of 0.4. Under standard gravity of -9.81 this gives c of
        // about 3.92.
        c = kFriction[kinematicBodyIndex] * -Physics.gravity.y;
        _Initialized = true;
    }

    public override void Pause()
    {
        artificiallyStoppped = true;
    }

    public override void Resume()
    {
        artificiallyStoppped = false;
    }
}
