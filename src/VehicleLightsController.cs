/*
 * Drives the lights of the main vehicle and of its last trailer. Once the vehicle service is
 * ready, InitializeLights instantiates light descriptor prefabs, builds one VehicleLight per
 * LightID from a status predicate and a set method, and reparents the rotating lights. Update then
 * calls DoSetMethod on every entry each frame. Blinkers and warnings run as coroutines tracked in
 * blinkCoroutines, and a separate rotary input drives an animator bool. OnReady fires when setup
 * completes, and the public lookups by LightID need InitializeLights to have run.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using VehicleFactory;
using Zenject;

public class VehicleLightsController : MonoBehaviour, IVehicleLightsController, IInitializable
{
    /// <summary>
    /// Set to true only at the end of InitializeLights, just before OnReady is raised.
    /// </summary>
    public bool IsReady { get; private set; }
    public event Action OnReady;

    [Inject] private IVehicleFactoryService vehicleFactoryService = null;
    [Inject] private ICoroutineService coroutineService = null;
    [Inject] private IVehicleService vehicleService = null;
    [Inject] private IInputService inputService = null;
    private const string AnimationBoolName = "Rotate";
    private const string AnimationLayerName = "RotateLights";
    private readonly string logTag = "VehicleLightsController";
    protected static TellaDor.Log.IExtendedLogger logger = Singleton<TellaDor.Log.LogManager>.Instance.GetLogger();

    /// <summary>
    /// Dynamics of the main vehicle and of the last trailer; the trailer pair stays null when there
    /// are no trailers.
    /// </summary>
    private IVehicle vehicleQuery, lastTrailerQuery;
    private IVehicleInput mainVehicleInput, lastTrailerInput;
    private IGearbox gearboxMainVehicle;
    /// <summary>
    /// Descriptor instantiated for the main vehicle. It is also entry 0 of _descriptors, and its
    /// BlinkTime paces every blink.
    /// </summary>
    private VehicleLightsDescriptor _vehicleLights;
    /// <summary>
    /// Holds the main descriptor at index 0, then the last trailer's descriptor if there is one.
    /// LoadMaterials and AllLightsOfType read this list, so it must be filled before InitLights
    /// runs.
    /// </summary>
    private List<VehicleLightsDescriptor> _descriptors = new List<VehicleLightsDescriptor>();
    /// <summary>
    /// One entry per light this vehicle has, keyed by the static LightID instances. Emergency,
    /// Rotary and RearGear may be absent.
    /// </summary>
    private Dictionary<LightID, VehicleLight> _lights = new Dictionary<LightID, VehicleLight>();
    private Animator _animator;
    /// <summary>
    /// Running blink coroutines by LightID. A key is added when a blink starts and removed by
    /// StopBlink.
    /// </summary>
    private Dictionary<LightID, System.Collections.Generic.IEnumerator<float>> blinkCoroutines =
        new Dictionary<LightID, System.Collections.Generic.IEnumerator<float>>();
    
      /// <summary>
      /// Zenject entry point. If the vehicle service is already ready, lights are built at once
      /// with a null argument, which tells InitializeLights there is no event handler to remove;
      /// otherwise it waits for OnServiceReady. Input is subscribed in both cases, possibly before
      /// any lights exist, and AnimateRotatingLights copes with a missing animator or a missing
      /// rotary entry.
      /// </summary>
      public void Initialize()
      {
          if (vehicleService.IsServiceReady)
          {
              InitializeLights(null);
          }
          else
          {
              vehicleService.OnServiceReady += InitializeLights;
          }
          SubscribeToInput();
      }

      private void SubscribeToInput()
      {
          // The snow-plow rotary action drives the animator bool directly: a press sets it true
          // and a release sets it false.
          inputService.SubscribeButtonPressed(OnRotaryInputPressed,RewiredActions.SnowPlow_Snowplow_Rotary_Lights);
          inputService.SubscribeButtonReleased(OnRotaryInputReleased,RewiredActions.SnowPlow_Snowplow_Rotary_Lights);
      }
      
      private void OnRotaryInputPressed(InputEventData obj)
      {
          AnimateRotatingLights(true);
      }
      
      private void OnRotaryInputReleased(InputEventData obj)
      {
          AnimateRotatingLights(false);
      }

      /// <summary>
      /// The order matters. Prefabs fill _descriptors before InitLights reads them, and InitLights
      /// fills _lights before PositionRotatingLights asks for the Rotary status.
      /// </summary>
      private void InitializeLights(IService service)
    {
        // A non-null service means the call came from the OnServiceReady event, so the one-shot
        // handler is removed.
        if (ObjectUtil.IsNotNull(service))
        {
            vehicleService.OnServiceReady -= InitializeLights;
        }

        vehicleQuery = vehicleService.MainVehicle.Dynamics;
        mainVehicleInput = vehicleQuery.GetInteriorComponent<IVehicleInput>();
        gearboxMainVehicle = vehicleQuery.GetInteriorComponent<IGearbox>();
        InstantiateLightsPrefabs();
        InitLights();
        PositionRotatingLights();
        IsReady = true;
        if (OnReady != null) OnReady();
    }
    
    
    /// <summary>
    /// Only the last trailer gets lights. With three trailers, TrailerFactories[2] builds them for
    /// Trailers[2], and that trailer's input becomes lastTrailerInput for IsBraking.
    /// </summary>
    private void InstantiateLightsPrefabs()
    {
        _descriptors = new List<VehicleLightsDescriptor>();
        _vehicleLights = vehicleFactoryService.MotorVehicleFactory.InstantiateLights();
        vehicleService.MainVehicle.AddChild(_vehicleLights.transform);
        _descriptors.Add(_vehicleLights);
        int trailer = vehicleService.Trailers.Length;
        if (trailer > 0)
        {
            VehicleLightsDescriptor lights = vehicleFactoryService.TrailerFactories[trailer - 1].InstantiateLights();
            vehicleService.Trailers[trailer - 1].AddChild(lights.transform);
            _descriptors.Add(lights);
            lastTrailerQuery = vehicleService.Trailers[trailer - 1].Dynamics;
            lastTrailerInput = lastTrailerQuery.GetInteriorComponent<IVehicleInput>();
        }
    }
    
    /// <summary>
    /// Moves rotating light i into container i and zeroes its local position, skipping null
    /// containers with a warning. Nothing happens if the vehicle has no container descriptor. The
    /// animator bool is reset to false and then set to the current Rotary status, so at spawn it
    /// matches the input.
    /// </summary>
    private void PositionRotatingLights()
    {
        SelectionRotatingLightContainerDescriptor g = vehicleService.MainVehicle.GetComponentInVehicle<SelectionRotatingLightContainerDescriptor>();
        if (ObjectUtil.IsNotNull(g))
        {
            List<Transform> containers = g.selectionRotatingLightContainers;
            for (int i = 0; i < containers.Count; i++)
            {
                if (ObjectUtil.IsNull(containers[i]))
                {
                    logger.LogWarning(logTag, "Rotary container is missing: " + i);
                    continue;
                }
                // RotatingLights and the container list are paired by index, so RotatingLights
                // must have an entry for every container index.
                _vehicleLights.RotatingLights[i].transform.SetParent(containers[i]);
                _vehicleLights.RotatingLights[i].transform.localPosition = Vector3.zero;
            }


            _animator = vehicleService.MainVehicle.GetComponentInVehicle<Animator>();
            if (_animator)
            {
              _animator.SetBool(AnimationBoolName, false);
            }
            else
            {
              logger.LogWarning(logTag, "Animator is null in " + vehicleService.MainVehicle.Id);
            }
        
            CheckInputAndRotatingLightStatus();
        }
 
    }

    private void CheckInputAndRotatingLightStatus()
    {
        var lightStatus = GetLightStatus(LightID.Rotary);
        this.AnimateRotatingLights(lightStatus);
    }

    /// <summary>
    /// Without an animator, the rotary VehicleLight is refreshed through SetLights instead. If
    /// Rotary was never added, nothing happens.
    /// </summary>
    private void AnimateRotatingLights(bool status)
    {
        if (_animator != null)
        {
            _animator.SetBool(AnimationBoolName,status);
        }
        else
        {
            VehicleLight rotaryLight;
            if (_lights.TryGetValue(LightID.Rotary, out rotaryLight)) rotaryLight.SetLights();
        }
    }

    /// <summary>
    /// Builds each entry from an id, a string passed with the shared material list, a predicate
    /// that says whether the light should be on, a set method and all matching Light components.
    /// Most predicates read the button bound to the id's InputAction. Brake uses IsBraking, and
    /// RearGear is on while the gear is below zero. Clearing first lets the Add calls run again
    /// without duplicate-key errors.
    /// </summary>
    private void InitLights()
    {
        List<Material> materials = LoadMaterials();
        _lights.Clear();
        _lights.Add(LightID.SideLight, new VehicleLight(LightID.SideLight, "_Position", materials, delegate { return inputService.GetButton(LightID.SideLight.InputAction); },SetLightsDefaultBehaviour, AllLightsOfType(LightID.SideLight)));
        _lights.Add(LightID.DippedBeam, new VehicleLight(LightID.DippedBeam, "_Dips",materials, delegate { return inputService.GetButton(LightID.DippedBeam.InputAction); },SetLightsDefaultBehaviour, AllLightsOfType(LightID.DippedBeam)));
        _lights.Add(LightID.FullBeam, new VehicleLight(LightID.FullBeam, "_Beams", materials, delegate { return inputService.GetButton(LightID.FullBeam.InputAction); },SetLightsDefaultBehaviour, AllLightsOfType(LightID.FullBeam)));
        _lights.Add(LightID.FrontFog, new VehicleLight(LightID.FrontFog, "_FFog", materials, delegate { return inputService.GetButton(LightID.FrontFog.InputAction); },SetLightsDefaultBehaviour, AllLightsOfType(LightID.FrontFog)));
        _lights.Add(LightID.RearFog, new VehicleLight(LightID.RearFog, "_BFog", materials, delegate { return inputService.GetButton(LightID.RearFog.InputAction); },SetLightsDefaultBehaviour, AllLightsOfType(LightID.RearFog)));
        _lights.Add(LightID.LeftBlinker, new VehicleLight(LightID.LeftBlinker, "_LBlinker", materials, delegate { return inputService.GetButton(LightID.LeftBlinker.InputAction); },SetBlinker, AllLightsOfType(LightID.LeftBlinker)));
        _lights.Add(LightID.RightBlinker, new VehicleLight(LightID.RightBlinker, "_RBlinker", materials, delegate { return inputService.GetButton(LightID.RightBlinker.InputAction); },SetBlinker,AllLightsOfType(LightID.RightBlinker)));
        // Warning has no lights or string of its own. AllLightsOfType returns an empty list for
        // it, and SetWarnings works on the two blinker entries instead.
        _lights.Add(LightID.Warning, new VehicleLight(LightID.Warning, string.Empty, materials, delegate { return inputService.GetButton(LightID.Warning.InputAction); },SetWarnings, AllLightsOfType(LightID.Warning)));
        _lights.Add(LightID.Brake, new VehicleLight(LightID.Brake, "_Brakes", materials, IsBraking,SetLightsDefaultBehaviour, AllLightsOfType(LightID.Brake)));
        // Emergency and Rotary are kept only when the main descriptor has such lights. The entry
        // is built in every case and dropped when those lights are missing.
        CheckAndAdd(LightID.Emergency, new VehicleLight(LightID.Emergency, "_Emergency", materials, delegate { return inputService.GetButton(LightID.Emergency.InputAction); },SetBlinker, AllLightsOfType(LightID.Emergency)), _vehicleLights.RearEmergencyLights);
        // Rotary counts as on while either its own action or the snow-plow rotary action is held.
        CheckAndAdd(LightID.Rotary, new VehicleLight(LightID.Rotary, "_Rotative", materials, delegate { return inputService.GetButton(LightID.Rotary.InputAction) || inputService.GetButton(RewiredActions.SnowPlow_Snowplow_Rotary_Lights); },SetLightsDefaultBehaviour, AllLightsOfType(LightID.Rotary)), _vehicleLights.RotatingLights);
        // RearGear exists only when the main vehicle has a gearbox.
        if (gearboxMainVehicle != null)
        {
            _lights.Add(LightID.RearGear, new VehicleLight(LightID.RearGear, "_BackGear", materials, delegate { return gearboxMainVehicle.Gear() < 0; },SetLightsDefaultBehaviour, AllLightsOfType(LightID.RearGear)));
        }
    }

    private void CheckAndAdd(LightID lightId, VehicleLight vehicleLight, Light[] lightDescriptor)
    {
        if (ObjectUtil.IsNotNull(lightDescriptor) && lightDescriptor.Length > 0)
        {
            _lights.Add(lightId,vehicleLight);
        }
    }

    /// <summary>
    /// With trailers, braking on either the main vehicle or the last trailer turns on the brake
    /// lights. lastTrailerInput was set in InstantiateLightsPrefabs whenever trailers exist.
    /// </summary>
    private bool IsBraking()
    {
      if (!vehicleService.HasTrailers)
      {
          return mainVehicleInput.IsBraking();
      }
      return mainVehicleInput.IsBraking() || lastTrailerInput.IsBraking();
    }

    //Genera una array con todos los materiales de las luces cojidos de todos los descriptores
    private List<Material> LoadMaterials()
    {
        // Concatenates the materials of every descriptor. Each descriptor drops its own
        // duplicates, but the same material can still appear once per descriptor.
        List<Material> allMaterials = new List<Material>();
        foreach (VehicleLightsDescriptor currentDescriptor in _descriptors)
        {
            allMaterials.AddRange(currentDescriptor.LightsMaterial);
        }
        return allMaterials;
    }

    /// <summary>
    /// Collects the matching array from each descriptor in order, main vehicle first: with one
    /// trailer, SideLight yields the main position lights followed by the trailer's. Matching goes
    /// through LightID.Equals, so ids compare by InputAction. Warning matches no branch and gets an
    /// empty list.
    /// </summary>
    private List<Light> AllLightsOfType(LightID lightType)
    {
        List<Light> allLightsInDictionary = new List<Light>();
        foreach (VehicleLightsDescriptor currentDescriptor in _descriptors)
		{
            if (lightType.Equals(LightID.SideLight)) allLightsInDictionary.AddRange(currentDescriptor.PositionLights);
            if (lightType.Equals(LightID.DippedBeam)) allLightsInDictionary.AddRange(currentDescriptor.BeamLights);
            if (lightType.Equals(LightID.FullBeam)) allLightsInDictionary.AddRange(currentDescriptor.FullBeamLights);
            if (lightType.Equals(LightID.FrontFog)) allLightsInDictionary.AddRange(currentDescriptor.FrontFogLights);
            if (lightType.Equals(LightID.RearFog)) allLightsInDictionary.AddRange(currentDescriptor.RearFogLights);
            if (lightType.Equals(LightID.LeftBlinker)) allLightsInDictionary.AddRange(currentDescriptor.LeftBlinkerLights);
            if (lightType.Equals(LightID.RightBlinker)) allLightsInDictionary.AddRange(currentDescriptor.RightBlinkerLights);
            if (lightType.Equals(LightID.Brake)) allLightsInDictionary.AddRange(currentDescriptor.BrakeLights);
            if (lightType.Equals(LightID.RearGear)) allLightsInDictionary.AddRange(currentDescriptor.RearGearLights);
            if (lightType.Equals(LightID.Emergency)) allLightsInDictionary.AddRange(currentDescriptor.RearEmergencyLights);
            if (lightType.Equals(LightID.Rotary)) allLightsInDictionary.AddRange(currentDescriptor.RotatingLights);
        }
        return allLightsInDictionary;
    }
      
    /// <summary>
    /// Every frame, each entry in _lights runs its DoSetMethod, one call per light present.
    /// </summary>
    public void Update()
    {
        foreach (VehicleLight currentLight in _lights.Values)
        {
            currentLight.DoSetMethod();
        }
    }

    /// <summary>
    /// Used by most lights: applies the entry's SetLights and then its SetShader.
    /// </summary>
    void SetLightsDefaultBehaviour(LightID id)
    {
        _lights[id].SetLights();
        _lights[id].SetShader();
    }

    /// <summary>
    /// While Warning is on, single blinker requests are ignored so the warning keeps both sides
    /// blinking; Emergency is exempt from this. Turning a light on starts a Blink coroutine timed
    /// by the main descriptor's BlinkTime. Turning it off stops any running blink and then
    /// reapplies the default behaviour.
    /// </summary>
    public void SetBlinker(LightID blinker)
    {
        if (_lights[LightID.Warning].CurrentStatus && !blinker.Equals(LightID.Emergency)) return;
        if (_lights[blinker].CurrentStatus)
        {
            blinkCoroutines.Add(blinker, coroutineService.StartCoroutine(this, _lights[blinker].Blink( _descriptors[0].BlinkTime)));
        }
        else
        {
            if (blinkCoroutines.ContainsKey(blinker))
            {
                StopBlink(blinker);
            }

            SetLightsDefaultBehaviour(blinker);

        }
    }
    
    /// <summary>
    /// Both blinker coroutines are stopped first, which also removes their keys so the Add calls
    /// below can run. When Warning turns off, each blinker is run again through DoSetMethod(true).
    /// </summary>
    public void SetWarnings(LightID warning)
    {
        StopBlink(LightID.LeftBlinker);
        StopBlink(LightID.RightBlinker);

        if (_lights[warning].CurrentStatus)
        {
            blinkCoroutines.Add(LightID.LeftBlinker, coroutineService.StartCoroutine(this, _lights[LightID.LeftBlinker].Blink(_descriptors[0].BlinkTime)));
            blinkCoroutines.Add(LightID.RightBlinker, coroutineService.StartCoroutine(this, _lights[LightID.RightBlinker].Blink(_descriptors[0].BlinkTime)));
        }
        else
        {
            _lights[LightID.RightBlinker].DoSetMethod(true);
            _lights[LightID.LeftBlinker].DoSetMethod(true);
        }
    }

    /// <summary>
    /// Does nothing when the light has no running blink.
    /// </summary>
    private void StopBlink(LightID blinker)
    {
        if (!blinkCoroutines.ContainsKey(blinker)) return;
        coroutineService.StopCoroutine(this, blinkCoroutines[blinker]);
        blinkCoroutines.Remove(blinker);
    }
    
    /// <summary>
    /// Indexes _lights directly, so asking for an id that InitLights did not add, such as a Rotary
    /// the vehicle lacks, throws KeyNotFoundException.
    /// </summary>
    public bool GetLightStatus(LightID lightID)
    {
        return _lights[lightID].CurrentStatus;
    }

    public void SetLightEnabled(LightID lightID, bool IsEnabled)
    {
        _lights[lightID].SetEnable(IsEnabled);
    }
    
    private void UnSubscribeInput()
    {
        inputService.UnsubscribeButtonPressed(OnRotaryInputPressed,RewiredActions.SnowPlow_Snowplow_Rotary_Lights);
        inputService.UnsubscribeButtonReleased(OnRotaryInputReleased,RewiredActions.SnowPlow_Snowplow_Rotary_Lights);
    }

    /// <summary>
    /// Input handlers are removed before the resources are cleared.
    /// </summary>
    private void OnDestroy()
    {
        UnSubscribeInput();
        CleanResources();
    }
    
    private void CleanResources()
    {
        _descriptors.Clear();
        _descriptors = null;
        
        _lights.Clear();
        _lights = null;
      
        // Keys are copied to a list before the loop writes to the dictionary, because changing a
        // dictionary while enumerating it can invalidate the enumerator. Each blink enumerator is
        // disposed and its slot set to null, while the keys stay in place.
        foreach (LightID i in new List<LightID>(blinkCoroutines.Keys))
        {
            blinkCoroutines[i].Dispose();
            blinkCoroutines[i] = null;
        }
    }

    /// <summary>
    /// Enum-like class with a private constructor and static instances, each holding the input
    /// action number passed to inputService.GetButton. Equals compares those numbers, and _lights
    /// uses these same instances as keys.
    /// </summary>
    public class LightID
    {
        private LightID(int inputAction)
        {
            this.inputAction = inputAction;
        }
        
        private int inputAction;
        public int InputAction
        {
            get { return inputAction; }
            set { inputAction = value; }
        }

        public static LightID SideLight = new LightID(14);
        public static LightID DippedBeam = new LightID(15);
        public static LightID FullBeam = new LightID(16);
        public static LightID FrontFog = new LightID(19);
        public static LightID RearFog = new LightID(20);
        public static LightID LeftBlinker = new LightID(17);
        public static LightID RightBlinker = new LightID(18);
        public static LightID Warning = new LightID(13);
        public static LightID Brake = new LightID(1);
        public static LightID RearGear = new LightID(57);
        public static LightID Emergency = new LightID(284);
        public static LightID Rotary = new LightID(315);
        public override bool Equals(object obj)
        {
            if (!(obj is LightID)) return false;
            LightID id = obj as LightID;
            return id.inputAction == this.inputAction;
        }
    }
}
