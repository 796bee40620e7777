/*
 * Drives a dust particle system on a traffic vehicle from the car's speed. Zenject injection
 * stores the environment and scenery services and subscribes to the orchestrator, whose
 * InitializeInScene call finds the car components and the dust system. The component removes
 * itself when the car has no graphics descriptor or the scenery's first allowed ground is not
 * Gravel; otherwise it applies the current environment and listens for later changes. The
 * environment handler sets the authorization flag that Update checks each frame before turning
 * emission on or off.
 */
using TellaDor.Services;
using UnityEngine;
using Zenject;

/// <summary>
/// Emits dust behind a traffic vehicle only on gravel scenery, in daytime with a sunny ambient, and
/// above a speed threshold.
/// </summary>
public class TrafficParticleEmmiter : MonoBehaviour, IInitializeInScene
{
    private IEnvironmentService _environmentService;
    private ITrafficService _trafficService;
    private ISceneryService _sceneryService;

    private ParticleSystem _dustCloud;
    private SMKTrafficAI _trafficAI;
    private JALTALORTrafficSimpleCar _simplecar;
    private ParticleSystem.EmissionModule emitter;
    private float _initialSpeed;
    private bool _emissionAuthorized;

    /// <summary>
    /// EmissionModule is a struct, but it refers to the particle system itself, so setting enabled
    /// on this copy switches emission on the system.
    /// </summary>
    private ParticleSystem.EmissionModule _emitter;
    
    [Inject]
    private void Resolve(IOrchestrator orchestrator, IEnvironmentService environmentService, ISceneryService sceneryService)
    {
        // The services are kept first: in a scene already initialised, the subscription
        // initialises the emitter at once.
        _environmentService = environmentService;
        _sceneryService = sceneryService;

        SubscribeToFlow(orchestrator);
    }
    
    public void SubscribeToFlow(IOrchestrator orchestrator)
    {
        orchestrator.SubscribeInitializeInScene(this);
    }

    public void InitializeInScene()
    {
        RetrieveCarComponents();
        CheckFloor();
        _environmentService.OnEnvConfiguration += OnEnvironmentConfiguration;
    }
    
    private void RetrieveCarComponents()
    {
        _simplecar = GetComponent<JALTALORTrafficSimpleCar>();
        _trafficAI = GetComponent<SMKTrafficAI>();
        
        var graphics = GetComponentInChildren<SMKTrafficVehicleGraphicsDescriptor>();
        if (graphics != null)
        {
            _dustCloud = graphics.DustParticleSystem;
            if (ObjectUtil.IsNotNull(_dustCloud))
            {
                _dustCloud.gameObject.SetActive(true);
                _emitter = _dustCloud.emission;
                _emitter.enabled = false;
                // The dust system's start speed at load is kept as the base value that Update
                // scales.
                _initialSpeed = _dustCloud.startSpeed;    
            }
        }
        else
        {
            // Destroy is deferred to the end of the frame, so InitializeInScene still goes on to
            // CheckFloor and the subscription, and OnDestroy then removes that subscription.
            Destroy(this);
        }
    }

    private void CheckFloor()
    {
        // Only the first allowed ground decides, so allowedGrounds must hold at least one entry.
        var ftype = _sceneryService.SceneryData.allowedGrounds[0];
        if (ftype.name != "Gravel")
        {
            Destroy(this);
        }

        else
        {
            // Applies the current environment at once rather than waiting for the next
            // OnEnvConfiguration.
            OnEnvironmentConfiguration(_environmentService.EnvironmentConfig.CurrentDaytime, _environmentService.EnvironmentConfig.CurrentWeather, _environmentService.EnvironmentConfig.CurrentAmbient, _environmentService.EnvironmentConfig.CurrentIntensity);
        }
    }

    public void Initialize()
    {
        enabled = true;
    }

    private void OnDestroy()
    {
        // Unsubscribes from the environment event so the service does not keep calling a destroyed
        // component; the other station's copy, spawned by the network, never subscribed.
        if (_environmentService != null)
        {
            _environmentService.OnEnvConfiguration -= OnEnvironmentConfiguration;
        }
    }

    private void Update()
    {
        if (!_emissionAuthorized || ObjectUtil.IsNull(_dustCloud))
            return;
        
        // Above a speed of 5 the start speed scales with speed over maxSpeed: a base of 2 at speed
        // 20 with maxSpeed 40 gives 1.
        if (_trafficAI.CarSpeed > 5f)
        {
            _dustCloud.startSpeed = _initialSpeed * _trafficAI.CarSpeed / _simplecar.maxSpeed;
            _emitter.enabled = true;
        }
        else
        {
            _emitter.enabled = false;
        }
    }

    private void OnEnvironmentConfiguration(TDaytime daytime, TWeather weather, TAmbient ambient, TIntensity intensity)
    {
        // Reads the service's current config instead of the handler's arguments; only daytime DAY
        // with a SUNNY ambient authorizes dust, and any other setting also switches emission off
        // at once.
        if (_environmentService.EnvironmentConfig.CurrentDaytime == TDaytime.DAY && _environmentService.EnvironmentConfig.CurrentAmbient == TAmbient.SUNNY)
        {
            _emissionAuthorized = true;
        }
        else
        {
            _emissionAuthorized = false;
            if (ObjectUtil.IsNotNull(_dustCloud))
                _emitter.enabled = false;
        }
    }
}
