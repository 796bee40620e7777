/*
 * Lets a player toggle a dust cloud on the main vehicle and keeps other clients in step. A button
 * press is refused with an environment error at night or in weather outside the allowed list;
 * otherwise Refresh flips the visibility flag. The first toggle spawns the cloud over the network,
 * and later toggles switch its emitter directly. Each toggle ends in SendEnvEvent, which raises
 * OnEnvEvent and sends the flag to the server, and received messages are applied in onEvent.
 */
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Network.Messages;
using VehicleDynamics;
using UnityEngine;
using Zenject;

public class DustCloudEnvironment : TellaDor.Services.EnvironmentService.EnvironmentEvent, IInitializeInScene, IFinalizeInScene
{
    [SerializeField] private DustCloud _dustCloud;
    private DustCloud _dustCloudPrefab;
    private ISpawnService _spawnService;
    private TellaDor.Services.IEnvironmentService _envService;
    private IVehicleService _vehicleService;
    private IInputService _inputService;
    
    private INetworkMessageService _netMessage;
    /// <summary>
    /// Current on/off state of the cloud: flipped by Refresh, overwritten by received messages and
    /// reset to false in InitializeInScene.
    /// </summary>
    public bool _isVisible;
    
    /// <summary>
    /// True once a DustCloud instance is stored and initialized, by OnNetSpawn or by the first
    /// received message; Refresh uses it to choose between spawning and toggling.
    /// </summary>
    private bool _init = false;
    private int dustCloudInput = 252;
    
    private List<TWeather > _weatherAllowed = new List<TWeather>()
    {
        TWeather.SUNNY,
        TWeather.CLOUDY
    };

    public override event EnvironmentEventDelegate OnEnvEvent;

    public override int EventID => 117;

    public override string LocalizationKey => "Locution_0745";
    
    [Inject]
    void Inject(IOrchestrator o, ISpawnService s, TellaDor.Services.IEnvironmentService e, IVehicleService v, IInputService i, INetworkMessageService nm)
    {
        _spawnService = s;
        // Keeps the serialized reference as the prefab for NetSpawn, because _dustCloud is later
        // replaced by the spawned or found instance.
        _dustCloudPrefab = _dustCloud;
        _envService = e;
        _vehicleService = v;
        _inputService = i;
        _netMessage = nm;
        
        _netMessage.RegisterServerBroadcastOthers<SingleBoolNetMessage>(NetMessageType.ENVIRONMENT_EVENT);
        _netMessage.RegisterClientMessageHandler<SingleBoolNetMessage>(NetMessageType.ENVIRONMENT_EVENT, onEvent);
        
        SubscribeToFlow(o);
    }
    
    private void onEvent(BaseNetMessage msg)
    {
        var message = msg as SingleBoolNetMessage;
        _isVisible = message.value;
        
        // A client that has not spawned the cloud itself looks up a DustCloud in the scene on the
        // first message and initializes it; later messages reuse that instance.
        if(!_init)
        {
            _dustCloud = FindObjectOfType<DustCloud>();
            _dustCloud.Init();
            _init = true;
        }

        _dustCloud.EmitterEnabled(_isVisible);
        
        if(ObjectUtil.IsNotNull(OnEnvEvent))
            OnEnvEvent.Invoke(this, _isVisible);
    }

    void OnEnvConfiguration(TDaytime daytime, TWeather weather, TAmbient ambient, TIntensity intensity)
    {
        // Only a visible cloud reacts, and since Refresh toggles, the call here turns it off: true
        // becomes false and the emitter stops when daytime becomes NIGHT or the weather is neither
        // SUNNY nor CLOUDY.
        if(!_isVisible)
            return;
        
        if(daytime == TDaytime.NIGHT)
        {    
            Refresh();
        }
        else
        {
            if(!_weatherAllowed.Contains(weather))
            {
                Refresh();
            }
        }
        
    }

    public void SubscribeToFlow(IOrchestrator orchestrator)
    {
        orchestrator.SubscribeInitializeInScene(this);
        orchestrator.SubscribeFinalizeInScene(this);
    }

    public void InitializeInScene()
    {
        _inputService.SubscribeButtonPressed(OnDustCloud, dustCloudInput);
        _envService.OnEnvConfiguration += OnEnvConfiguration;
        // FinalizeInScene sets the list to null, so the next scene initialization rebuilds it
        // here; otherwise Contains in OnDustCloud would throw.
        if (_weatherAllowed == null)
        {
            _weatherAllowed = new List<TWeather>()
            {
                TWeather.SUNNY,
                TWeather.CLOUDY
            };
        }
        _isVisible = false;
        _init = false;
    }
    
    public void FinalizeInScene()
    {
        _inputService.UnsubscribeButtonPressed(OnDustCloud, dustCloudInput);
        _envService.OnEnvConfiguration -= OnEnvConfiguration;

        if (_weatherAllowed != null)
        {
            _weatherAllowed.Clear();
        }

        _weatherAllowed = null;
    }

    void OnDustCloud(InputEventData obj)
    {
        if (_envService.EnvironmentConfig.CurrentDaytime == TDaytime.NIGHT)
        {
            _netMessage.ClientSendErrorMessage(NetError.ENVIRONMENT);
            return;
        }

        if (!_weatherAllowed.Contains(_envService.EnvironmentConfig.CurrentWeather))
        {
            _netMessage.ClientSendErrorMessage(NetError.ENVIRONMENT);
            return;
        }
        
        Refresh(); 
    }
    
    void Refresh()
    {
        // The flag flips before any spawn so that OnNetSpawn applies the new value: the first
        // press turns false into true, spawns, then starts the emitter and sends true; the next
        // press turns true into false and stops it here.
        _isVisible = !_isVisible;
        
        if(!_init)
        {   
            CreateDustCloud();
            _envService.OnEnvConfiguration += OnEnvConfiguration;
        }
        else
        {
            _dustCloud.EmitterEnabled(_isVisible);
            SendEnvEvent();
        }
    }

    private void CreateDustCloud()
    {
        _spawnService.NetSpawn(_dustCloudPrefab.gameObject, OnNetSpawn);
    }

    private void OnNetSpawn(GameObject gameObject)
    {
        _dustCloud = gameObject.GetComponent<DustCloud>();
        _dustCloud.Init();
        _dustCloud.EmitterEnabled(_isVisible);
        _vehicleService.MainVehicle.AddChild(gameObject.transform);
        _init = true;
        SendEnvEvent();
    }
    
    private void SendEnvEvent()
    {
        if(ObjectUtil.IsNotNull(OnEnvEvent))
            OnEnvEvent.Invoke(this, _isVisible);
        var msg = new SingleBoolNetMessage(_isVisible);
        _netMessage.ClientSendMessageToServer(NetMessageType.ENVIRONMENT_EVENT, msg);
    }
}
