// Stand-in for the iTS traffic TSSimpleCar: the body of a traffic car driven by its TSTrafficAI. Plain:
// it keeps the inputs the AI hands it (steering, brake, throttle), reports its speed from how far it
// moved each physics step, and holds its parts (bodies, wheels, lights, audio); it applies no forces.
using UnityEngine;

public class TSSimpleCar : MonoBehaviour
{
    public float maxSpeed = 30f;
    public bool superSimplePhysics;
    public bool engineAudioEnabled = true;
    public Transform CoM;
    public WheelCollider[] FrontWheels;
    public WheelCollider[] BackWheels;
    public GameObject turnLeftLight;
    public GameObject turnRightLight;
    public Shader brakeLightsShader;

    public Transform myTransform;
    public Rigidbody body;
    public Rigidbody[] bodies;
    public TSTrafficAI trafficAI;
    public AudioSource audioSource;
    /// <summary>Wheel objects moved by the car (super simple physics).</summary>
    public Transform[] frontWheels;
    public Transform[] rearWheels;

    public float steering;
    public float brake;
    public float throttle;
    public bool blinking;

    private float _speed;
    private Vector3 _lastPosition;
    private bool _hasLastPosition;

    public virtual void Awake()
    {
        myTransform = transform;
        body = GetComponent<Rigidbody>();
        bodies = GetComponentsInChildren<Rigidbody>();
        trafficAI = GetComponent<TSTrafficAI>();
        audioSource = GetComponent<AudioSource>();
        if (trafficAI != null)
        {
            trafficAI.OnUpdateAI += OnAIUpdate;
            trafficAI.UpdateCarSpeed += UpdateCarSpeed;
            trafficAI.OnTurnLeft += OnTurnLeft;
            trafficAI.OnTurnRight += OnTurnRight;
        }
    }

    public virtual void Start()
    {
    }

    protected virtual void OnEnable()
    {
        _hasLastPosition = false;
    }

    protected virtual void Update()
    {
    }

    /// <summary>Measures the speed from the distance moved since the last step.</summary>
    protected virtual void FixedUpdate()
    {
        Vector3 position = transform.position;
        _speed = _hasLastPosition && Time.fixedDeltaTime > 0f ? (position - _lastPosition).magnitude / Time.fixedDeltaTime : 0f;
        _lastPosition = position;
        _hasLastPosition = true;
    }

    /// <summary>Inputs from the AI; the brake lights follow the brake.</summary>
    protected void OnAIUpdate(float steering, float brake, float throttle, bool isUpSideDown)
    {
        this.steering = steering;
        this.brake = brake;
        this.throttle = throttle;
        BrakeLight(brake);
    }

    /// <summary>Tells the AI the car's speed (m/s).</summary>
    protected void UpdateCarSpeed(out float carSpeed)
    {
        carSpeed = _speed;
    }

    /// <summary>Brake lights follow the brake input; the stand-in has nothing to light.</summary>
    public virtual void BrakeLight(float brakeInput)
    {
    }

    protected virtual void OnTurnLeft(bool isTurning)
    {
        blinking = isTurning;
        if (turnLeftLight != null) turnLeftLight.SetActive(isTurning);
    }

    protected virtual void OnTurnRight(bool isTurning)
    {
        blinking = isTurning;
        if (turnRightLight != null) turnRightLight.SetActive(isTurning);
    }
}
