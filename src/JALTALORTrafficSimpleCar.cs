/*
 * Drives a traffic car's lights and physics setup on top of TSSimpleCar. Initialize is called
 * explicitly: it caches components, hooks the traffic AI's turn and speed events, places the
 * centre of mass and applies the current environment. Only after that do Update, FixedUpdate and
 * OnEnable run the base logic. All light state lives in one MaterialPropertyBlock: brake, dip and
 * blinker code each set a float named by a TrafficAILightsInfo, then push the whole block to the
 * chassis renderer. The environment service, subscribed at injection, switches the dip lights, and
 * turn events start a blinking coroutine that a shared flag stops.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.platform.traffic.Core.iTS.Simple_Car_Physics.Scripts;
using UnityEngine;
using TellaDor.Services;
using Zenject;

public class JALTALORTrafficSimpleCar : TSSimpleCar
{
    [SerializeField]
    Material _bodyWorkMaterial;

    [Inject]
    IEnvironmentService _environmentService;
    [Inject]
    ICoroutineService _coroutineService;

    [SerializeField]
    SMKTrafficVehicleGraphicsDescriptor _graphicsDescriptor;
    [SerializeField]
    SMKTrafficVehiclePhysicsDescriptor _physicsDescriptor;

    [SerializeField]
    TrafficAILightsInfo _beamLights = new TrafficAILightsInfo();
    [SerializeField]
    TrafficAILightsInfo _dipLights = new TrafficAILightsInfo();
    [SerializeField]
    TrafficAILightsInfo _brakeLights = new TrafficAILightsInfo();
    [SerializeField]
    TrafficAILightsInfo _antifogLights = new TrafficAILightsInfo();
    [SerializeField]
    TrafficAILightsInfo _leftBlinkerLights = new TrafficAILightsInfo();
    [SerializeField]
    TrafficAILightsInfo _rightBlinkerLights = new TrafficAILightsInfo();

    /// <summary>
    /// Set only at the end of Initialize. Until then Update, FixedUpdate and OnEnable skip the base
    /// class.
    /// </summary>
    bool _initialized = false;
    bool _initializeOnStart = false;
    /// <summary>
    /// One block is shared by every light effect, so each SetPropertyBlock call carries the brake,
    /// dip and blinker values together. It is created at injection, or in ResetBlinkersAndLights if
    /// it is still null.
    /// </summary>
    MaterialPropertyBlock _block;
    /// <summary>
    /// Weathers that turn the dip lights on in daytime.
    /// </summary>
    List<TWeather> _modifiersWithLights = new List<TWeather>() { TWeather.HAIL, TWeather.RAINY, TWeather.SNOW };

    #region properties
    public TrafficAILightsInfo BeamLights
    {
        get
        {
            return _beamLights;
        }

        set
        {
            _beamLights = value;
        }
    }

    public TrafficAILightsInfo DipLights
    {
        get
        {
            return _dipLights;
        }

        set
        {
            _dipLights = value;
        }
    }

    public TrafficAILightsInfo BrakeLights
    {
        get
        {
            return _brakeLights;
        }

        set
        {
            _brakeLights = value;
        }
    }

    public TrafficAILightsInfo AntifogLights
    {
        get
        {
            return _antifogLights;
        }

        set
        {
            _antifogLights = value;
        }
    }

    public TrafficAILightsInfo LeftBlinkerLights
    {
        get
        {
            return _leftBlinkerLights;
        }

        set
        {
            _leftBlinkerLights = value;
        }
    }

    public TrafficAILightsInfo RightBlinkerLights
    {
        get
        {
            return _rightBlinkerLights;
        }

        set
        {
            _rightBlinkerLights = value;
        }
    }

    public Material BodyWorkMaterial
    {
        get
        {
            return _bodyWorkMaterial;
        }

        set
        {
            _bodyWorkMaterial = value;
        }
    }

    public SMKTrafficVehicleGraphicsDescriptor GraphicsDescriptor
    {
        get
        {
            return _graphicsDescriptor;
        }

        set
        {
            _graphicsDescriptor = value;
        }
    }

    public SMKTrafficVehiclePhysicsDescriptor PhysicsDescriptor
    {
        get
        {
            return _physicsDescriptor;
        }

        set
        {
            _physicsDescriptor = value;
        }
    }

    public bool InitializeOnStart
    {
        get
        {
            return _initializeOnStart;
        }

        set
        {
            _initializeOnStart = value;
        }
    }
    #endregion

    public override void Awake()
    {
    }

    /// <summary>
    /// Swaps in the material returned by GetInstanceBodyWorkMaterial, so a colour change is not
    /// made through the shared material. The other station's copy, which the network spawns from
    /// the root alone, has no graphics to take it from.
    /// </summary>
    public override void Start()
    {
        // Without a descriptor, the serialized material is kept.
        if (_graphicsDescriptor == null)
        {
            return;
        }
        _bodyWorkMaterial = _graphicsDescriptor.GetInstanceBodyWorkMaterial();
    }

    protected override void Update()
    {
        if (!_initialized)
        {
            return;
        }
        
        base.Update();
    }

    protected override void FixedUpdate()
    {
        if (!_initialized)
        {
            return;
        }

        base.FixedUpdate();
    }

    /// <summary>
    /// Unsubscribing stops the environment service from calling into this destroyed object. Each
    /// lights info and its three lists must be non-null here, because Clear is called before each
    /// is nulled.
    /// </summary>
    public void OnDestroy()
    {
        if (_environmentService != null)
        {
            _environmentService.OnEnvConfiguration -= OnEnvConfiguration;
        }
        
        frontWheels = null;
        rearWheels = null;
        bodies = null;

        _beamLights.LightGameObjectsOff.Clear();
        _beamLights.LightGameObjectsOff = null;
        _beamLights.LightGameObjectsOn.Clear();
        _beamLights.LightGameObjectsOn = null;
        _beamLights.LightsComponents.Clear();
        _beamLights.LightsComponents = null;
        _beamLights = null;

        _dipLights.LightGameObjectsOff.Clear();
        _dipLights.LightGameObjectsOff = null;
        _dipLights.LightGameObjectsOn.Clear();
        _dipLights.LightGameObjectsOn = null;
        _dipLights.LightsComponents.Clear();
        _dipLights.LightsComponents = null;
        _dipLights = null;

        _brakeLights.LightGameObjectsOff.Clear();
        _brakeLights.LightGameObjectsOff = null;
        _brakeLights.LightGameObjectsOn.Clear();
        _brakeLights.LightGameObjectsOn = null;
        _brakeLights.LightsComponents.Clear();
        _brakeLights.LightsComponents = null;
        _brakeLights = null;

        _antifogLights.LightGameObjectsOff.Clear();
        _antifogLights.LightGameObjectsOff = null;
        _antifogLights.LightGameObjectsOn.Clear();
        _antifogLights.LightGameObjectsOn = null;
        _antifogLights.LightsComponents.Clear();
        _antifogLights.LightsComponents = null;
        _antifogLights = null;

        _leftBlinkerLights.LightGameObjectsOff.Clear();
        _leftBlinkerLights.LightGameObjectsOff = null;
        _leftBlinkerLights.LightGameObjectsOn.Clear();
        _leftBlinkerLights.LightGameObjectsOn = null;
        _leftBlinkerLights.LightsComponents.Clear();
        _leftBlinkerLights.LightsComponents = null;
        _leftBlinkerLights = null;

        _rightBlinkerLights.LightGameObjectsOff.Clear();
        _rightBlinkerLights.LightGameObjectsOff = null;
        _rightBlinkerLights.LightGameObjectsOn.Clear();
        _rightBlinkerLights.LightGameObjectsOn = null;
        _rightBlinkerLights.LightsComponents.Clear();
        _rightBlinkerLights.LightsComponents = null;
        _rightBlinkerLights = null;

        StopAllCoroutines();
    }

    /// <summary>
    /// Reads the inherited brake field rather than brakeInput. A value above 0.5 writes 8 to the
    /// brake shader float; otherwise it writes 0.
    /// </summary>
    public override void BrakeLight(float brakeInput)
    {
        if (_block != null)
        {
            _block.SetFloat(_brakeLights.ShaderPropertyName, brake > 0.5f ? 8 : 0);
            GraphicsDescriptor.ChasisRenderer.SetPropertyBlock(_block);
        }
    }

    /// <summary>
    /// _graphicsDescriptor must be assigned. SetRandomColor is called on it without a null check.
    /// </summary>
    public void Initialize()
    {
        _graphicsDescriptor.SetRandomColor();

        myTransform = transform;
        body = GetComponent<Rigidbody>();
        bodies = GetComponentsInChildren<Rigidbody>();
        trafficAI = GetComponent<TSTrafficAI>();
        audioSource = GetComponent<AudioSource>();

        // Disable audio if no audio source found
        if (audioSource == null)
        {
            engineAudioEnabled = false;
        }

        if (trafficAI != null)
        {
            // Calling Initialize twice adds these handlers twice, since nothing here removes them.
            trafficAI.OnUpdateAI += OnAIUpdate;
            trafficAI.UpdateCarSpeed += UpdateCarSpeed;
            trafficAI.OnTurnLeft += OnTurnLeft;
            trafficAI.OnTurnRight += OnTurnRight;
        }

        // Turn OFF turning Lights
        if (turnLeftLight != null)
            turnLeftLight.SetActive(false);
        if (turnRightLight != null)
            turnRightLight.SetActive(false);
        if (brakeLightsShader == null)
            brakeLightsShader = Shader.Find("Car/LightsEmmissive");

        // Disable all wheel colliders.
        if (superSimplePhysics)
        {
            // In this mode the wheel colliders are disabled and only their transforms are kept in
            // the base class arrays.
            frontWheels = new Transform[FrontWheels.Length];
            rearWheels = new Transform[BackWheels.Length];

            for (int i = 0; i < FrontWheels.Length; i++)
            {
                frontWheels[i] = FrontWheels[i].transform;
                FrontWheels[i].enabled = false;
            }
            for (int i = 0; i < BackWheels.Length; i++)
            {
                rearWheels[i] = BackWheels[i].transform;
                BackWheels[i].enabled = false;
            }

            for (int i = 0; i < bodies.Length; i++)
            {
                // Keeps x and z, from CoM for the main body, and forces y to -2 on every body.
                if (CoM != null && i == 0)
                    bodies[i].centerOfMass = new Vector3(CoM.localPosition.x, -2, CoM.localPosition.z);
                else
                    bodies[i].centerOfMass = new Vector3(bodies[i].centerOfMass.x, -2, bodies[i].centerOfMass.z);
            }
        }
        else
        {
            if (CoM != null)
            {
                for (int i = 0; i < bodies.Length; i++)
                {
                    // Main body;
                    if (i == 0)
                    {
                        // The CoM local position is scaled by the root's local scale. For example,
                        // CoM (0, 0.5, 1) with scale (2, 2, 2) gives (0, 1, 2).
                        bodies[i].centerOfMass = new Vector3(
                            CoM.localPosition.x * transform.localScale.x,
                            CoM.localPosition.y * transform.localScale.y,
                            CoM.localPosition.z * transform.localScale.z);
                    }
                }
                body.centerOfMass = new Vector3(
                    CoM.localPosition.x * transform.localScale.x,
                    CoM.localPosition.y * transform.localScale.y,
                    CoM.localPosition.z * transform.localScale.z);
            }
        }

        // Runs in both modes whenever CoM is set. In super simple mode it replaces the -2 height
        // of body 0 and of body with the scaled CoM.
        if (CoM != null)
        {
            for (int i = 0; i < bodies.Length; i++)
            {
                // Main body;
                if (i == 0)
                {
                    bodies[i].centerOfMass = new Vector3(
                        CoM.localPosition.x * transform.localScale.x,
                        CoM.localPosition.y * transform.localScale.y,
                        CoM.localPosition.z * transform.localScale.z);
                }
            }
            body.centerOfMass = new Vector3(
                CoM.localPosition.x * transform.localScale.x,
                CoM.localPosition.y * transform.localScale.y,
                CoM.localPosition.z * transform.localScale.z);
        }

        // The subscription made at injection only sees later changes, so the current configuration
        // is applied here once when the service is ready.
        if (ObjectUtil.IsNotNull(_environmentService) && _environmentService.IsServiceReady)
        {
            OnEnvConfiguration(_environmentService.EnvironmentConfig.CurrentDaytime, _environmentService.EnvironmentConfig.CurrentWeather,
                _environmentService.EnvironmentConfig.CurrentAmbient, _environmentService.EnvironmentConfig.CurrentIntensity);

            
        }
        _initialized = true;
    }

    //blinking switch
    IEnumerator<float> ActiveBlinker(bool leftblinker, float blinkingTiming)
    {
        // blinking is shared by both directions. A turn-end event clears it, and the loop then
        // exits after its current wait. Any second blinker coroutine already running also stops.
        blinking = true;
        string shaderpropertyname = leftblinker ? _leftBlinkerLights.ShaderPropertyName : _rightBlinkerLights.ShaderPropertyName;
        while (blinking)
        {
            // Toggles between 8 and 0 at each tick. With a timing of 0.5 s, the light is on for
            // 0.5 s and off for 0.5 s. _block must already exist.
            _block.SetFloat(shaderpropertyname, Mathf.Approximately(_block.GetFloat(shaderpropertyname), 8) ? 0 : 8);
            if (GraphicsDescriptor.ChasisRenderer != null)
            {
                GraphicsDescriptor.ChasisRenderer.SetPropertyBlock(_block);
            }
            yield return CoroutineUtils.WaitForSeconds(blinkingTiming);
        }

        // Leaves the blinker dark once the loop ends, whatever state the last toggle left.
        _block.SetFloat(shaderpropertyname, 0);
        if (GraphicsDescriptor.ChasisRenderer != null)
        {
            GraphicsDescriptor.ChasisRenderer.SetPropertyBlock(_block);
        }
    }

    /// <summary>
    /// The On objects and the Light components' objects follow enabled, while the Off objects take
    /// the opposite state. The shader float gets 8 or 0.
    /// </summary>
    void EnableDipLights(bool enabled)
    {
        for (int i = 0; i < _dipLights.LightGameObjectsOn.Count; i++)
        {
            _dipLights.LightGameObjectsOn[i].SetActive(enabled);
        }

        for (int i = 0; i < _dipLights.LightGameObjectsOff.Count; i++)
        {
            _dipLights.LightGameObjectsOff[i].SetActive(!enabled);
        }

        for (int i = 0; i < _dipLights.LightsComponents.Count; i++)
        {
            _dipLights.LightsComponents[i].gameObject.SetActive(enabled);
        }

        if (_block != null)
        {
            _block.SetFloat(_dipLights.ShaderPropertyName, enabled ? 8 : 0);
            GraphicsDescriptor.ChasisRenderer.SetPropertyBlock(_block);
        }
    }
    
    /// <summary>
    /// Zenject calls this after the fields are injected. That is why _block exists before
    /// Initialize, and why the handler is in place for the first configuration change.
    /// </summary>
    [Inject]
    void InitializePostInject()
    {
        _block = new MaterialPropertyBlock();
        _environmentService.OnEnvConfiguration += OnEnvConfiguration;
    }

    /// <summary>
    /// Conditions are checked in order and the first match wins: any daytime other than DAY, then
    /// any FOG modifier, then a weather in _modifiersWithLights. For example, DAY with RAINY turns
    /// the lights on, and DAY with no fog and a weather outside the list turns them off.
    /// </summary>
    void OnEnvConfiguration(TDaytime daytime, TWeather weather, TAmbient ambient, TIntensity intensity)
    {
        if (daytime != TDaytime.DAY) 
        {
            EnableDipLights(true);
            return;
        }

        // The fog check reads the service's current configuration rather than the parameters.
        for (int i = 0; i < _environmentService.EnvironmentConfig.ModifiersApplied.Count; i++)
        {
            TellaDor.Services.EnvironmentService.IModifierEnvironment mod = _environmentService.EnvironmentConfig.ModifiersApplied[i];
            if (mod.ModifierType == TModifiers.FOG)
            {
                EnableDipLights(true);
                return;
            }
        }

        if (_modifiersWithLights.Contains(weather))
        {
            EnableDipLights(true);
            return;
        }
        EnableDipLights(false);
    }

    protected override void OnTurnRight(bool isTurning)
    {
        // TurningCoef is 1 for right, -1 for left and 0 when the turn ends.
        Animator graphicsAnimator = GraphicsDescriptor.VehicleAnimator;
        if (isTurning)
        {
            // Blinks at 0.5 s intervals until the turn ends and blinking is set false.
            _coroutineService.StartCoroutine(this, ActiveBlinker(false, 0.5f));
            if (graphicsAnimator != null)
            {
                graphicsAnimator.SetFloat("TurningCoef", 1);
            }
        }
        else
        {
            blinking = false;
            if (graphicsAnimator != null)
            {
                graphicsAnimator.SetFloat("TurningCoef", 0);
            }
        }
    }

    protected override void OnTurnLeft(bool isTurning)
    {
        Animator graphicsAnimator = GraphicsDescriptor.VehicleAnimator;
        if (isTurning)
        {
            if (_coroutineService != null)
            {
                _coroutineService.StartCoroutine(this, ActiveBlinker(true, 0.5f));
            }
            if (graphicsAnimator != null)
            {
                graphicsAnimator.SetFloat("TurningCoef", -1);
            }
        }
        else
        {
            blinking = false;
            if (graphicsAnimator != null)
            {
                graphicsAnimator.SetFloat("TurningCoef", 0);
            }
        }
    }

    protected override void OnEnable()
    {
        // Before Initialize, enabling does nothing, including the base OnEnable.
        if (_initialized)
        {
            ResetBlinkersAndLights();
            base.OnEnable();
        }
    }

    void ResetBlinkersAndLights()
    {
        // Guards the case where OnEnable runs before the injection method has created the block.
        if (ObjectUtil.IsNull(_block))
        {
            _block = new MaterialPropertyBlock();
        }
        //sets blinkers off
        _block.SetFloat(_leftBlinkerLights.ShaderPropertyName, 0);
        // These values are only stored in the block. They reach the renderer at the next
        // SetPropertyBlock call.
        _block.SetFloat(_rightBlinkerLights.ShaderPropertyName, 0);
    }

    #region classes
    /// <summary>
    /// Groups one shader float name with the scene objects and Light components that are switched
    /// along with it.
    /// </summary>
    [System.Serializable]
    public class TrafficAILightsInfo
    {
        /// <summary>
        /// Key of the float written into the shared MaterialPropertyBlock for this light group.
        /// </summary>
        [SerializeField]
        string _shaderPropertyName;

        /// <summary>
        /// change unity components
        /// </summary>
        [SerializeField]
        List<Light> _lightsComponents = new List<Light>();

        /// <summary>
        /// active gameobjetcs, objects are enable
        /// </summary>
        [SerializeField]
        List<GameObject> _lightGameObjectsOn = new List<GameObject>();

        /// <summary>
        /// inactive gameobjetcs, instead of disable the initial gameobject, very reccomended for instanced particles
        /// </summary>
        [SerializeField]
        List<GameObject> _lightGameObjectsOff = new List<GameObject>();

        #region properties
        public List<Light> LightsComponents
        {
            get
            {
                return _lightsComponents;
            }

            set
            {
                _lightsComponents = value;
            }
        }

        public List<GameObject> LightGameObjectsOn
        {
            get
            {
                return _lightGameObjectsOn;
            }

            set
            {
                _lightGameObjectsOn = value;
            }
        }

        public List<GameObject> LightGameObjectsOff
        {
            get
            {
                return _lightGameObjectsOff;
            }

            set
            {
                _lightGameObjectsOff = value;
            }
        }

        public string ShaderPropertyName
        {
            get
            {
                return _shaderPropertyName;
            }

            set
            {
                _shaderPropertyName = value;
            }
        }
        #endregion
    }
    #endregion
}
