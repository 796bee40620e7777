/*
 * Drives a Unity scene's environment (daytime, weather, wind and other modifiers) by turning each
 * request into a list of TModifiers. For each type it takes the manager at index (int)type in the
 * injected list and applies or reverts the preset held in the default EnvironmentSettings. Applied
 * state lives in three places: the EnvironmentConfiguration's enabled dictionary, its applied
 * list, and the ManagersEnvironmentHandler's enabled managers. SetEnvironment and
 * OverrideEnvironment update all three together. InitializeInScene must run before any other call,
 * and local changes are sent over the network while received ones are applied without being echoed
 * back.
 */
using TellaDor.Configuration;
using TellaDor.Services.Network;
using TellaDor.Services.Network.Messages;
using TellaDor.SimulatorModes;
using TellaDor.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.PostProcessing;
using UnityEngine.Rendering;
using Zenject;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Lifecycle is InitializeInScene, then any number of modifier calls, then FinalizeInScene;
    /// Dispose also destroys the components that InitializeEnvironment instantiated.
    /// </summary>
    public class EnvironmentService : MonoService, IEnvironmentService
    {
        #region Injection
        [Inject]
        private IContextService _contextService;
        /// <summary>
        /// Indexed everywhere by the integer value of TModifiers, so the list order must match the
        /// enum; null entries are reported as an unreferenced manager where the code checks for
        /// them.
        /// </summary>
        [Inject]
        private List<IModifiersManager> _modifiersManagers;
        [Inject]
        private IEnvironmentComponents _iEnvironmentComponents;
        /// <summary>
        /// Set by casting the injected interface in InitializeInScene; the cast throws
        /// InvalidCastException if the injected object is a different IEnvironmentComponents
        /// implementation.
        /// </summary>
        private EnvironmentComponents environmentComponents;
        [Inject]
        private IAWSCameraService _cameraService;
        [Inject]
        private IConfiguration _configuration;
        #endregion

        #region Private Fields
        private ManagersEnvironmentHandler _managersHandler;
        /// <summary>
        /// Constructed with the service, so the public property is never null, but it only holds
        /// data after OnCameraReady calls Initialize on it.
        /// </summary>
        private EnvironmentPerceptionBehaviour _environmentPerceptionBehaviour = new EnvironmentPerceptionBehaviour();
        /// <summary>
        /// Constructed here and initialized in InitializeEnvironmentConfiguration; its enabled
        /// dictionary and applied list are the record of which modifiers are currently on.
        /// </summary>
        private EnvironmentConfiguration _environmentConfig = new EnvironmentConfiguration();
        private readonly string logTag = "EnvironmentService";
        /// <summary>
        /// Assigned in the inspector. InitializeModifiers copies the scene's presets over it, so
        /// afterwards it is the merged source for every preset and modifier-list lookup.
        /// </summary>
        [SerializeField]
        private EnvironmentSettings _envSettingsDefault;
        /// <summary>
        /// First EnvironmentSettings found in the scene on a GameObject other than this service's
        /// own; it may stay null.
        /// </summary>
        private EnvironmentSettings _envSettingsScene;
        /// <summary>
        /// Captured once in InitializeReflections, so probes created later are not re-rendered by
        /// UpdateReflectionProbe.
        /// </summary>
        private List<ReflectionProbe> reflectionProbes = new List<ReflectionProbe>();
        #endregion

        #region Events
        public override event ServiceReady OnServiceReady;

        public override event ServiceInitializationFailed OnServiceFailed;

        public event ModifierChange OnModifierEnabled;

        /// <summary>
        /// Receives the preset removed from the enabled dictionary, or null when the type was not
        /// in it.
        /// </summary>
        public event ModifierChange OnModifierDisabled;

        public event ModifierValidate OnValidateFail;

        /// <summary>
        /// Raised from SendEnabled each time SetEnvironment enables a modifier, not when only
        /// daytime, weather or intensity values change.
        /// </summary>
        public event EnvironmentConfig OnEnvConfiguration;
        #endregion

        #region Public Properties
        public ManagersEnvironmentHandler ManagersHandler { get { return _managersHandler; } }

        public EnvironmentPerceptionBehaviour EnvironmentPerceptionBehaviour { get { return _environmentPerceptionBehaviour; } }

        public IEnvironmentConfiguration EnvironmentConfig { get { return _environmentConfig; } }
        #endregion

        #region Methods
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // When CheckInstance returns true, initialization stops here with
            // SERVICE_Instanced_Twice and no state is touched.
            if (CheckInstance())
            {
                if (OnServiceFailed != null)
                    OnServiceFailed(this, ErrorCodeService.SERVICE_Instanced_Twice, SrtSeverity.Error, $"Service {ServiceName} has been instanced twice");
                return;
            }

            if (ObjectUtil.IsNull(exerciseConfiguration))
            {
                string exerciseConfigurationNull = "ExerciseConfiguration is null";

                if (ObjectUtil.IsNotNull(OnServiceFailed))
                    OnServiceFailed(this, ErrorCodeService.EXERCISE_CONFIGURATION_NULL, SrtSeverity.SysError, exerciseConfigurationNull);

                logger.LogError(logTag, exerciseConfigurationNull);
                return;
            }

            // Components must exist before InitializeEnvironment parents the sun, wind zone and
            // events to this transform.
            environmentComponents = (EnvironmentComponents)_iEnvironmentComponents;
            InitializeEnvironment();

            // Created before SetMenuEnvironment because ModifiersEnabled adds to this handler's
            // enabled-manager list.
            _managersHandler = new ManagersEnvironmentHandler(_modifiersManagers);

            // Settings are merged before SetMenuEnvironment and SetWind read presets from the
            // default settings.
            InitializeModifiers();
            InitializeReflections();
            // The camera may not be ready yet, so perception setup can happen after this method
            // has returned.
            InitializeCameraPerception();
            InitializeEnvironmentConfiguration();
            // Applies the exercise's initial environment. InitNet runs later, so the network
            // handlers are not yet subscribed and these first changes are not sent.
            SetMenuEnvironment();

            IsServiceReady = true;

            if (OnServiceReady != null)
                OnServiceReady(this);
            // Registered after readiness, so the requests sent at the end of InitNet go out with
            // the environment already applied.
            InitNet();
        }

        private void InitializeEnvironmentConfiguration()
        {
            _environmentConfig.Initialize(this, _cameraService);
        }

        private void InitializeCameraPerception()
        {
            // Both paths end in OnCameraReady; the subscription is only made when the camera is
            // not ready yet.
            if (_cameraService.IsServiceReady)
                OnCameraReady(null);
            else
                _cameraService.OnServiceReady += OnCameraReady;
        }

        private void OnCameraReady(IService service)
        {
            _environmentPerceptionBehaviour.Initialize(this, _cameraService, _configuration, _iEnvironmentComponents);
            // Unsubscribes itself so perception is initialized once per subscription even if the
            // camera fires OnServiceReady again.
            _cameraService.OnServiceReady -= OnCameraReady;
        }

        public void FinalizeInScene()
        {
            // Cleared first so readiness checks elsewhere see the service as down while the
            // handler, perception and configuration are torn down.
            IsServiceReady = false;

            if (ObjectUtil.IsNotNull(_managersHandler))
                _managersHandler.Dispose();
            if (ObjectUtil.IsNotNull(_environmentPerceptionBehaviour))
                _environmentPerceptionBehaviour.Finalize();
            if (ObjectUtil.IsNotNull(_environmentConfig))
                _environmentConfig.Finalize();
            // Unhooks the network events and client handlers registered in InitNet.
            NetDispose();
        }

        public void OnExerciseEndInScene()
        {
            // Only restores the ready flag; no modifier or network state is changed.
            IsServiceReady = true;
        }

        public void Dispose()
        {
            // Destroys the objects created in InitializeEnvironment; NetDispose may also have run
            // from FinalizeInScene, and removing an event handler that is not subscribed is a
            // no-op.
            environmentComponents.DestroyComponents();
            NetDispose();
        }

        //Adds an Environment transform, instantiates the components and parents the sun, wind zone and events to this service.
        private void InitializeEnvironment()
        {
            TransformUtils.AddTransformTo(transform, "Environment");

            environmentComponents.InstantiateComponents();

            environmentComponents.SunLight.transform.SetParent(transform);
            environmentComponents.WindZone.transform.SetParent(transform);
            environmentComponents.EnvEvents.transform.SetParent(transform);
        }

        private void InitializeModifiers()
        {
            // Scans every EnvironmentSettings in the scene, including the serialized default on
            // this GameObject, which the check below skips.
            EnvironmentSettings[] lst = (EnvironmentSettings[])FindObjectsOfType(typeof(EnvironmentSettings));
            foreach (EnvironmentSettings env in lst)
            {
                if (env.gameObject != this.gameObject)
                {
                    _envSettingsScene = env;
                    break;
                }
            }

            // Without default settings there is nothing to merge into; the scene settings are left
            // unfilled too.
            if (!_envSettingsDefault)
            {
                logger.LogError(logTag, "No existe environmentSettings default");
                return;
            }
            _envSettingsDefault.FillDictionary();
            // A scene without its own settings keeps the default presets unchanged.
            if (!_envSettingsScene)
            {
                logger.LogWarning(logTag, "No existe environmentSettings de escena");
                return;
            }
            _envSettingsScene.FillDictionary();
            if (_envSettingsScene)
            {
                // For each enum value with a scene preset, the default's preset is replaced;
                // values the scene leaves null keep the default preset.
                foreach (TModifiers key in Enum.GetValues(typeof(TModifiers)))
                {
                    if (ObjectUtil.IsNotNull(_envSettingsScene.GetModifierEnvironment(key)))
                    {
                        _envSettingsDefault.SetModifierEnvironment(key, _envSettingsScene.GetModifierEnvironment(key));
                    }
                }
            }
            lst = null;
        }

        private void InitializeReflections()
        {
            // Snapshot of the probes present at initialization.
            reflectionProbes = FindObjectsOfType<ReflectionProbe>().ToList();
        }

        //We update environments
        private void UpdateEnvironment()
        {
            // Probes are re-rendered before DynamicGI refreshes environment lighting, and both run
            // after every applied modifier.
            UpdateReflectionProbe();
            DynamicGI.UpdateEnvironment();
        }

        //We set initial exercise when the menu is loaded
        private void SetMenuEnvironment()
        {
            string daytimeString;
            string weatherString = string.Empty;
            List<TModifiers> modifiersList;
            // All three parameters DAYTIME, WEATHER_TYPE and WEATHER_INTENSITY are needed to apply
            // an environment. If DAYTIME is present but either of the others is missing, nothing
            // is applied here and only SetWind runs.
            if (_contextService.CurrentExerciseParameteres.TryGetValue("DAYTIME", out daytimeString))
            {
                if (_contextService.CurrentExerciseParameteres.TryGetValue("WEATHER_TYPE", out weatherString))
                {
                    string weatherIntensityString;
                    if (_contextService.CurrentExerciseParameteres.TryGetValue("WEATHER_INTENSITY", out weatherIntensityString))
                    {
                        // The raw weather string is the key into the default settings, so it must
                        // match the modifier-list names exactly.
                        modifiersList = _envSettingsDefault.GetModifiersEnvironmentType(weatherString);
                        // Enum.Parse is case-sensitive and throws ArgumentException on an unknown
                        // name, so bad exercise parameters abort initialization here.
                        TDaytime daytime = (TDaytime)Enum.Parse(typeof(TDaytime), daytimeString);
                        TWeather weather = (TWeather)Enum.Parse(typeof(TWeather), weatherString);
                        TActionIntensity actionIntensity = (TActionIntensity)Enum.Parse(typeof(TActionIntensity), weatherIntensityString);
                        SendEnvConfiguration(daytime, weather, actionIntensity);
                        SetEnvironment(modifiersList);
                    }
                }
            }
            else
            {
                // Without a DAYTIME parameter the environment falls back to a sunny day with no
                // intensity action.
                modifiersList = _envSettingsDefault.GetModifiersEnvironmentType(TWeather.SUNNY.ToString());
                SendEnvConfiguration(TDaytime.DAY, TWeather.SUNNY, TActionIntensity.NONE);
                SetEnvironment(modifiersList);
            }

            // Wind is applied in every branch, independently of daytime and weather.
            SetWind();
        }

        /// <summary>
        /// Sets the current EnvironmentConfiguration
        /// </summary>
        /// <param name="daytime">Daytime of configuration</param>
        /// <param name="weather">Weather of configuration</param>
        /// <param name="actionIntensity">ActionIntensity of configuration</param>
        private void SendEnvConfiguration(TDaytime daytime, TWeather weather, TActionIntensity actionIntensity)
        {
            if (ObjectUtil.IsNotNull(daytime))
                _environmentConfig.CurrentDaytime = daytime;
            if (ObjectUtil.IsNotNull(weather))
                _environmentConfig.CurrentWeather = weather;
            // Ambient is derived after the weather is stored and before intensity is applied, so
            // SetIntensity sees the new weather.
            SetCurrentAmbient();
            _environmentConfig.SetIntensity(_environmentConfig.CurrentWeather, actionIntensity);
        }

        private void OverrideEnvConfiguration(TDaytime currentDaytime, TWeather overrideWeather, TIntensity overrideIntensity)
        {
            if (ObjectUtil.IsNotNull(currentDaytime))
                _environmentConfig.CurrentDaytime = currentDaytime;
            if (ObjectUtil.IsNotNull(overrideWeather))
                _environmentConfig.CurrentWeather = overrideWeather;
            SetCurrentAmbient();
            // Unlike SendEnvConfiguration, this sets an absolute TIntensity rather than a relative
            // TActionIntensity step.
            _environmentConfig.OverrideIntensity(_environmentConfig.CurrentWeather, overrideIntensity);
        }


        /// <summary>
        /// Receives a daytime and applies the modifiers according to the daytime. Changes the daytime attribute of the currentenvirontment class.
        /// </summary>
        /// <param name="nextDaytime"></param>
        public void SetModifier(TDaytime nextDaytime)
        {
            // A daytime the perception behaviour does not allow is ignored silently; the weather
            // overloads raise OnValidateFail instead.
            if (_environmentPerceptionBehaviour.DaytimeAllowed.Contains(nextDaytime))
            {
                // The current weather's modifier list is reapplied under the new daytime.
                // SetEnvironment reverts any type already enabled and listed as deactivatable, so
                // such types are toggled off here.
                List<TModifiers> modifiersType = _envSettingsDefault.GetModifiersEnvironmentType(EnvironmentConfig.CurrentWeather.ToString());
                SendEnvConfiguration(nextDaytime, _environmentConfig.CurrentWeather, TActionIntensity.NONE);
                SetEnvironment(modifiersType);
            }
        }
        /// <summary>
        /// Receives a weather and applies the modifiers according to the weather.
        /// </summary>
        /// <param name="nextWeather"></param>
        public void SetModifier(TWeather nextWeather)
        {
            if (_environmentPerceptionBehaviour.WeatherAllowed.Contains(nextWeather))
            {
                List<TModifiers> modifiersType = _envSettingsDefault.GetModifiersEnvironmentType(nextWeather.ToString());
                SendEnvConfiguration(_environmentConfig.CurrentDaytime, nextWeather, TActionIntensity.NONE);
                SetEnvironment(modifiersType);
            }
            else
            {
                if (ObjectUtil.IsNotNull(OnValidateFail))
                    OnValidateFail();
            }
        }

        /// <summary>
        /// Same flow as SetModifier(TWeather), but through the override path, which raises no
        /// enable or disable events and so sends nothing to the network.
        /// </summary>
        public void OverrideModifier(TWeather overrideWeather, TIntensity overrideIntensity)
        {
            if (_environmentPerceptionBehaviour.WeatherAllowed.Contains(overrideWeather))
            {
                List<TModifiers> modifiersType = _envSettingsDefault.GetModifiersEnvironmentType(overrideWeather.ToString());
                OverrideEnvConfiguration(_environmentConfig.CurrentDaytime, overrideWeather, overrideIntensity);
                OverrideEnvironment(modifiersType);
            }
            else
            {
                if (ObjectUtil.IsNotNull(OnValidateFail))
                    OnValidateFail();
            }
        }

        /// <summary>
        /// Receives a modifierEnvironment and applies its modifiers, or reverts one of them that is already enabled and can be deactivated.
        /// </summary>
        /// <param name="modifierEnvironment"></param>
        public void SetModifier(TModifier modifierEnvironment)
        {
            // Only modifiers allowed by the perception behaviour are handled; others are ignored
            // without OnValidateFail.
            if (_environmentPerceptionBehaviour.ModifierAllowed.Contains(modifierEnvironment))
            {
                List<TModifiers> modifiersType = _envSettingsDefault.GetModifiersEnvironmentType(modifierEnvironment.ToString());
                foreach (TModifiers newModifier in modifiersType)
                {
                    // Acts as a toggle. The first listed type that is already enabled and
                    // deactivatable is reverted, and the method returns without applying any of
                    // the list.
                    if (_environmentConfig.ModifiersEnabledDictionary.ContainsKey(newModifier) && _envSettingsDefault.GetModifiersToDeactivate().Contains(newModifier))
                    {
                        // The index is the enum value, matching the layout of _modifiersManagers.
                        IModifiersManager incompatibleManager = _modifiersManagers[(int)newModifier];
                        if (ObjectUtil.IsNull(incompatibleManager))
                        {
                            logger.LogError(logTag, "El manager " + newModifier + " no se encuentra referenciado");
                            return;
                        }
                        incompatibleManager.Revert();
                        ModifiersDisabled(newModifier, incompatibleManager);
                        return;
                    }
                }
                // Reached only when none of the listed types needed reverting.
                SetEnvironment(modifiersType);
            }
        }

        /// <summary>
        /// Receives a modifier and applies it straight away.
        /// </summary>
        /// <param name="modifierType"></param>
        public void SetModifier(TModifiers modifierType)
        {
            if (ObjectUtil.IsNotNull(modifierType))
            {
                // Wrapping the type in a one-item list gives it the same toggle, validation and
                // incompatibility handling as the other paths.
                SetEnvironment(new List<TModifiers>() { modifierType });
            }
        }

        /// <summary>
        /// Receives a modifier and applies it straight away.
        /// </summary>
        /// <param name="modifierEnvironment"></param>
        public void SetModifier(IModifierEnvironment modifierEnvironment)
        {
            // Only SNOW is handled; every other type falls through and nothing happens.
            switch (modifierEnvironment.ModifierType)
            {
                case TModifiers.SNOW:
                    IModifiersManager modifierManager = _modifiersManagers[(int)modifierEnvironment.ModifierType];
                    // Applied straight through the manager, so the snow preset is not recorded as
                    // enabled and no enable event is raised.
                    modifierManager.Apply(modifierEnvironment);
                    // Always takes the needed modifiers of the HIGH set, whatever intensity the
                    // passed preset carries.
                    List<ModifierEnvironment> modifiersNeeded = ((SnowModifier)modifierEnvironment).SetsModifier[(int)ModifierIntensity.HIGH].ModifiersNeeded;
                    ApplyModifiersNeeded(modifiersNeeded);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Applies a received daytime, weather, ambient and intensity configuration.
        /// </summary>
        /// <param name="daytime"></param>
        /// <param name="weather"></param>
        /// <param name="ambient"></param>
        /// <param name="intensity"></param>
        private void SetEnvironmentConfiguration(TDaytime daytime, TWeather weather, TAmbient ambient, TIntensity intensity)
        {
            // These four writes are overwritten in part below: SendEnvConfiguration rewrites
            // daytime and weather with the same values and recomputes ambient from weather, so the
            // received ambient does not survive.
            EnvironmentConfig.CurrentDaytime = daytime;
            EnvironmentConfig.CurrentWeather = weather;
            EnvironmentConfig.CurrentAmbient = ambient;
            EnvironmentConfig.CurrentIntensity = intensity;

            // Configuration values only; no modifier list is applied, so presets arrive separately
            // as ChangeEnvironmentPresetNetMessage.
            SendEnvConfiguration(daytime, weather, TActionIntensity.NULL);
        }

        /// <summary>
        /// Receives the wind configuration by context and applies it to the environment. 
        /// </summary>
        private void SetWind()
        {
            string windIntensityString = string.Empty;
            // Both WIND_INTENSITY and WIND_DIRECTION must be present; with either missing no wind
            // is applied.
            if (_contextService.CurrentExerciseParameteres.TryGetValue("WIND_INTENSITY", out windIntensityString))
            {
                string windDirectionString = string.Empty;
                if (_contextService.CurrentExerciseParameteres.TryGetValue("WIND_DIRECTION", out windDirectionString))
                {
                    // The preset registered under WIND must be a WindModifier, or the cast throws
                    // InvalidCastException.
                    WindModifier windModifier = (WindModifier)_envSettingsDefault.GetModifierEnvironment(TModifiers.WIND);
                    windModifier.IntensityContext = (TIntensity)Enum.Parse(typeof(TIntensity), windIntensityString);
                    // The direction is written into the set at the intensity's integer value, so
                    // TIntensity values must be valid indexes into SetsModifier.
                    windModifier.SetsModifier[(int)windModifier.IntensityContext].DefaultDirection = (TDirection)Enum.Parse(typeof(TDirection), windDirectionString);
                    // Looked up by the string key "WIND", not by the enum value.
                    List<TModifiers> modifiersList = _envSettingsDefault.GetModifiersEnvironmentType("WIND");
                    SetEnvironment(modifiersList);
                }
            }
        }

        /// <summary>
        /// Sets the intensity of the configuration of the environment.
        /// </summary>
        /// <param name="actionIntensity"></param>
        public void SetIntensity(TActionIntensity actionIntensity)
        {
            List<TModifiers> modifiersType = _envSettingsDefault.GetModifiersEnvironmentType(EnvironmentConfig.CurrentWeather.ToString());
            // A weather with no modifier list counts as a validation failure, and the intensity is
            // left unchanged.
            if (ObjectUtil.IsNull(modifiersType))
            {
                if (ObjectUtil.IsNotNull(OnValidateFail))
                    OnValidateFail();
                return;
            }
            SendEnvConfiguration(_environmentConfig.CurrentDaytime, _environmentConfig.CurrentWeather, actionIntensity);
            SetEnvironment(modifiersType);
        }



        /// <summary>
        /// Moves to the next daytime allowed by the perception behaviour. 
        /// </summary>
        public void NextDaytime()
        {
            // The modulo arithmetic assumes TDaytime values are 0 to N-1.
            int totalDaytime = Enum.GetValues(typeof(TDaytime)).Length;
            int currentDaytime = (int)EnvironmentConfig.CurrentDaytime;
            // The loop tries at most N candidates. With 3 daytimes and the current one 1, it tries
            // 2, then 0, then 1 again.
            int lastDaytime = currentDaytime + totalDaytime;
            do
            {
                currentDaytime++;
                TDaytime daytime = (TDaytime)(currentDaytime % totalDaytime);

                if (_environmentPerceptionBehaviour.DaytimeAllowed.Contains(daytime))
                {
                    List<TModifiers> modifiersType = _envSettingsDefault.GetModifiersEnvironmentType(EnvironmentConfig.CurrentWeather.ToString());
                    // The configuration is updated before the apply is attempted, so if
                    // SetEnvironment fails the stored daytime stays at the failed candidate until
                    // a later one succeeds.
                    SendEnvConfiguration(daytime, _environmentConfig.CurrentWeather, TActionIntensity.NONE);
                    if (!SetEnvironment(modifiersType))
                        continue;
                    return;
                }
            } while (currentDaytime < lastDaytime);
        }

        /// <summary>
        /// Moves to the next weather allowed by the perception behaviour. 
        /// </summary>
        public void NextWeather()
        {
            // Same cycling as NextDaytime over TWeather: with N weathers the current value is
            // tried last, and a failed apply leaves the stored weather at that candidate.
            int totalWeather = Enum.GetValues(typeof(TWeather)).Length;
            int currentWeather = (int)EnvironmentConfig.CurrentWeather;
            int lastWeather = currentWeather + totalWeather;
            do
            {
                currentWeather++;
                TWeather weather = (TWeather)(currentWeather % totalWeather);
                if (_environmentPerceptionBehaviour.WeatherAllowed.Contains(weather))
                {
                    List<TModifiers> modifiersType = _envSettingsDefault.GetModifiersEnvironmentType(weather.ToString());
                    SendEnvConfiguration(_environmentConfig.CurrentDaytime, weather, TActionIntensity.NONE);
                    if (!SetEnvironment(modifiersType))
                        continue;
                    return;
                }
            } while (currentWeather < lastWeather);
        }

        /// <summary>
        /// Application of ambient
        /// </summary>
        private void SetCurrentAmbient()
        {
            // SUNNY weather gives SUNNY ambient; every other weather gives CLOUDY.
            if (EnvironmentConfig.CurrentWeather == TWeather.SUNNY)
                _environmentConfig.CurrentAmbient = TAmbient.SUNNY;
            else
                _environmentConfig.CurrentAmbient = TAmbient.CLOUDY;
        }

        /// <summary>
        /// Returns true only when every listed type was either toggled off or applied. Types
        /// processed before a failure stay applied, because earlier steps are not rolled back.
        /// </summary>
        private bool SetEnvironment(List<TModifiers> modifiersType)
        {

            foreach (TModifiers mTypes in modifiersType)
            {
                IModifiersManager modifier = this._modifiersManagers[(int)mTypes];
                if (ObjectUtil.IsNull(modifier))
                {
                    logger.LogError(logTag, "El manager " + mTypes + " no se encuentra referenciado");
                    return false;
                }
                // An already enabled type that is listed as deactivatable is reverted instead of
                // reapplied, which makes repeated requests toggle it.
                if (_environmentConfig.ModifiersEnabledDictionary.ContainsKey(mTypes) && _envSettingsDefault.GetModifiersToDeactivate().Contains(mTypes))
                {
                    RevertModifierEnvironment(mTypes);
                    continue;
                }
                // Managers validate against everything currently enabled; a refusal raises
                // OnValidateFail and stops the whole list.
                if (!modifier.Validate(_environmentConfig.ModifiersEnabledDictionary))
                {
                    logger.LogWarning(logTag, "El manager " + modifier + " no es válido con esta configuracion");
                    ValidateFail();
                    return false;
                }
                IModifierEnvironment modifierEnvironment = _envSettingsDefault.GetModifierEnvironment(mTypes);
                if (ObjectUtil.IsNull(modifierEnvironment))
                {
                    logger.LogError(logTag, "No existe el preset para " + mTypes);
                    return false;
                }
                // Conflicting modifiers are reverted before applying, so managers never see both
                // active at once.
                RevertModifiersIncompatibles(mTypes);
                // Apply returns further presets this one depends on, which are applied recursively
                // but not recorded as enabled.
                List<ModifierEnvironment> modifiersNeeded = modifier.Apply(modifierEnvironment);
                ApplyModifiersNeeded(modifiersNeeded);
                UpdateEnvironment();
                // Recorded and announced last, after the scene has been updated.
                ModifiersEnabled(modifierEnvironment, mTypes, modifier);
            }
            return true;
        }

        /// <summary>
        /// Mirrors SetEnvironment step for step, but records changes through the Override helpers,
        /// which raise no OnModifierEnabled, OnModifierDisabled or OnEnvConfiguration events.
        /// </summary>
        private bool OverrideEnvironment(List<TModifiers> modifiersType)
        {
            foreach (TModifiers mTypes in modifiersType)
            {
                IModifiersManager modifier = this._modifiersManagers[(int)mTypes];
                if (ObjectUtil.IsNull(modifier))
                {
                    logger.LogError(logTag, "El manager " + mTypes + " no se encuentra referenciado");
                    return false;
                }
                if (_environmentConfig.ModifiersEnabledDictionary.ContainsKey(mTypes) && _envSettingsDefault.GetModifiersToDeactivate().Contains(mTypes))
                {
                    OverrideRevertModifierEnvironment(mTypes);
                    continue;
                }
                if (!modifier.Validate(_environmentConfig.ModifiersEnabledDictionary))
                {
                    logger.LogWarning(logTag, "El manager " + modifier + " no es válido con esta configuracion");
                    ValidateFail();
                    return false;
                }
                IModifierEnvironment modifierEnvironment = _envSettingsDefault.GetModifierEnvironment(mTypes);
                if (ObjectUtil.IsNull(modifierEnvironment))
                {
                    logger.LogError(logTag, "No existe el preset para " + mTypes);
                    return false;
                }
                OverrideRevertModifiersIncompatibles(mTypes);
                List<ModifierEnvironment> modifiersNeeded = modifier.Apply(modifierEnvironment);
                ApplyModifiersNeeded(modifiersNeeded);
                UpdateEnvironment();
                OverrideModifiersEnabled(modifierEnvironment, mTypes, modifier);
            }
            return true;
        }


        /// <summary>
        /// Depth-first: each needed preset is applied and its own needed list is handled before
        /// moving to the next sibling.
        /// </summary>
        private void ApplyModifiersNeeded(List<ModifierEnvironment> modifiersNeeded)
        {
            foreach (ModifierEnvironment modifierNeeded in modifiersNeeded)
            {
                IModifiersManager modifier = _modifiersManagers[(int)modifierNeeded.ModifierType];
                if (ObjectUtil.IsNull(modifier))
                {
                    logger.LogError(logTag, "El manager " + modifierNeeded.ModifierType + " no se encuentra referenciado");
                    // A missing manager abandons the remaining siblings at this level, while
                    // presets already applied stay applied.
                    return;
                }
                List<ModifierEnvironment> modifiersSubNeeded = modifier.Apply(modifierNeeded);
                ApplyModifiersNeeded(modifiersSubNeeded);
            }
        }

        private void RevertModifiersIncompatibles(TModifiers modifierType)
        {
            // A null list is treated as a misconfiguration and logged; an empty list simply
            // reverts nothing.
            List<TModifiers> incompatibleModifiers = _envSettingsDefault.GetIncompatibleModifiersType(modifierType);
            if (ObjectUtil.IsNull(incompatibleModifiers))
            {
                logger.LogWarning(logTag, "La lista de modificadores incompatibles esta vacia en " + this);
                return;
            }
            if (ObjectUtil.IsNull(_environmentConfig.ModifiersEnabledDictionary) || _environmentConfig.ModifiersEnabledDictionary.Count == 0)
                return;
            foreach (TModifiers incompatibleModifier in incompatibleModifiers)
            {
                // Only incompatible types that are currently enabled are reverted.
                if (!_environmentConfig.ModifiersEnabledDictionary.ContainsKey(incompatibleModifier))
                    continue;
                RevertModifierEnvironment(incompatibleModifier);
            }
        }
        private void RevertModifierEnvironment(TModifiers incompatibleModifier)
        {
            // No null check here, unlike SetEnvironment, so the entry for this type must be a
            // manager.
            IModifiersManager incompatibleManager = _modifiersManagers[(int)incompatibleModifier];
            incompatibleManager.Revert();
            ModifiersDisabled(incompatibleModifier, incompatibleManager);
        }

        /// <summary>
        /// Same as RevertModifiersIncompatibles, but disabling goes through
        /// OverrideModifiersDisabled without raising OnModifierDisabled.
        /// </summary>
        private void OverrideRevertModifiersIncompatibles(TModifiers modifierType)
        {
            List<TModifiers> incompatibleModifiers = _envSettingsDefault.GetIncompatibleModifiersType(modifierType);
            if (ObjectUtil.IsNull(incompatibleModifiers))
            {
                logger.LogWarning(logTag, "La lista de modificadores incompatibles esta vacia en " + this);
                return;
            }
            if (ObjectUtil.IsNull(_environmentConfig.ModifiersEnabledDictionary) || _environmentConfig.ModifiersEnabledDictionary.Count == 0)
                return;
            foreach (TModifiers incompatibleModifier in incompatibleModifiers)
            {
                if (!_environmentConfig.ModifiersEnabledDictionary.ContainsKey(incompatibleModifier))
                    continue;
                OverrideRevertModifierEnvironment(incompatibleModifier);
            }
        }

        private void OverrideRevertModifierEnvironment(TModifiers incompatibleModifier)
        {
            IModifiersManager incompatibleManager = _modifiersManagers[(int)incompatibleModifier];
            incompatibleManager.Revert();
            OverrideModifiersDisabled(incompatibleModifier, incompatibleManager);
        }
        private void ModifiersEnabled(IModifierEnvironment modifierEnvironment, TModifiers tModifier, IModifiersManager modifierManager)
        {
            // Duplicates are logged, not added, so each preset and manager appears at most once in
            // the tracking lists.
            if (!EnvironmentConfig.ModifiersApplied.Contains(modifierEnvironment))
                EnvironmentConfig.ModifiersApplied.Add(modifierEnvironment);
            else
                logger.LogWarning(logTag, "Se ha intentado añadir el " + modifierEnvironment.ConfigurationId + " de nuevo a la lista de modificadores aplicados");

            if (!_managersHandler.ModifiersManagersEnabled.Contains(modifierManager))
                _managersHandler.ModifiersManagersEnabled.Add(modifierManager);
            else
                logger.LogWarning(logTag, "Se ha intentado añadir el " + modifierManager.TModifiers + " de nuevo a la lista de managers aplicados");

            // An existing dictionary entry is kept as it is; a second enable of the same type does
            // not replace the stored preset.
            if (!_environmentConfig.ModifiersEnabledDictionary.ContainsKey(tModifier))
            {
                _environmentConfig.ModifiersEnabledDictionary.Add(tModifier, modifierEnvironment);
            }
            // Raised after all three records are updated, so listeners read consistent state.
            SendEnabled(tModifier);
        }

        private void OverrideModifiersEnabled(IModifierEnvironment modifierEnvironment, TModifiers modifierType, IModifiersManager modifierManager)
        {
            if (!EnvironmentConfig.ModifiersApplied.Contains(modifierEnvironment))
                EnvironmentConfig.ModifiersApplied.Add(modifierEnvironment);
            else
                logger.LogWarning(logTag, "Se ha intentado añadir el " + modifierEnvironment.ConfigurationId + " de nuevo a la lista de modificadores aplicados");

            if (!_managersHandler.ModifiersManagersEnabled.Contains(modifierManager))
                _managersHandler.ModifiersManagersEnabled.Add(modifierManager);
            else
                logger.LogWarning(logTag, "Se ha intentado añadir el " + modifierManager.TModifiers + " de nuevo a la lista de managers aplicados");

            if (!_environmentConfig.ModifiersEnabledDictionary.ContainsKey(modifierType))
            {
                _environmentConfig.ModifiersEnabledDictionary.Add(modifierType, modifierEnvironment);
            }
        }

        private void SendEnabled(TModifiers tModifier)
        {
            // The full configuration goes out before the preset event, once per enabled modifier.
            if (ObjectUtil.IsNotNull(OnEnvConfiguration))
                OnEnvConfiguration(_environmentConfig.CurrentDaytime, _environmentConfig.CurrentWeather, _environmentConfig.CurrentAmbient, _environmentConfig.CurrentIntensity);
            // The preset sent is looked up again from the default settings, not taken from the
            // enabled dictionary.
            IModifierEnvironment modifierEnvironment = _envSettingsDefault.GetModifierEnvironment(tModifier);
            if (ObjectUtil.IsNotNull(OnModifierEnabled))
                OnModifierEnabled(modifierEnvironment);
        }

        private void ModifiersDisabled(TModifiers tModifier, IModifiersManager modifierManager)
        {
            // Removal from the applied list uses the default settings' preset for this type.
            EnvironmentConfig.ModifiersApplied.Remove(_envSettingsDefault.GetModifierEnvironment(tModifier));
            _managersHandler.ModifiersManagersEnabled.Remove(modifierManager);
            IModifierEnvironment modifierEnvironment;
            // TryGetValue leaves modifierEnvironment null when the type was not enabled, and that
            // null is what OnModifierDisabled receives.
            if (_environmentConfig.ModifiersEnabledDictionary.TryGetValue(tModifier, out modifierEnvironment))
            {
                _environmentConfig.ModifiersEnabledDictionary.Remove(tModifier);
            }
            if (ObjectUtil.IsNotNull(OnModifierDisabled))
                OnModifierDisabled(modifierEnvironment);
        }

        /// <summary>
        /// Same bookkeeping as ModifiersDisabled, without the disable event.
        /// </summary>
        private void OverrideModifiersDisabled(TModifiers incompatibleModifier, IModifiersManager incompatibleManager)
        {
            EnvironmentConfig.ModifiersApplied.Remove(_envSettingsDefault.GetModifierEnvironment(incompatibleModifier));
            _managersHandler.ModifiersManagersEnabled.Remove(incompatibleManager);
            IModifierEnvironment modifierEnvironment;
            if (_environmentConfig.ModifiersEnabledDictionary.TryGetValue(incompatibleModifier, out modifierEnvironment))
            {
                _environmentConfig.ModifiersEnabledDictionary.Remove(incompatibleModifier);
            }
        }

        public void ValidateFail()
        {
            if (ObjectUtil.IsNotNull(OnValidateFail))
                OnValidateFail();
        }

        /// <summary>
        /// UP and DOWN are relative steps that the configuration's SetIntensity applies to the
        /// current weather.
        /// </summary>
        public void UpIntensity()
        {
            SetIntensity(TActionIntensity.UP);
        }

        public void DownIntensity()
        {
            SetIntensity(TActionIntensity.DOWN);
        }

        public void UpdateReflectionProbe()
        {
            // Each probe is rendered again so reflections reflect the newly applied lighting.
            for (int i = 0; i < reflectionProbes.Count; i++)
            {
                reflectionProbes[i].RenderProbe();
            }
        }

        /// <summary>
        /// Delegates intensity handling to the manager and applies what it returns, without
        /// recording the preset as enabled or raising events.
        /// </summary>
        public void SetModifier(IModifierEnvironment modifierEnvironment, TIntensity intensity)
        {
            IModifiersManager modifierManager = _modifiersManagers[(int)modifierEnvironment.ModifierType];
            if (ObjectUtil.IsNull(modifierManager))
            {
                logger.LogError(logTag, "El manager " + modifierEnvironment.ModifierType + " no se encuentra referenciado");
                return;
            }
            List<ModifierEnvironment> modifiersNeeded = modifierManager.SetModifier(modifierEnvironment, intensity);
            ApplyModifiersNeeded(modifiersNeeded);
        }
        #endregion

        #region Network
        [Inject]
        private INetworkMessageService netService;
        [Inject]
        private ISimulatorModes simMode;
        /// <summary>
        /// Set only in instructor mode; otherwise both keep their default value when NetDispose
        /// unregisters them.
        /// </summary>
        private NetworkMessageID networkMessageId, presetMessageId;
        /// <summary>
        /// True while a change received from the network is applied, which is not sent back.
        /// </summary>
        private bool applyingNetChange;

        private void InitNet()
        {
            // Server side: answers initial-preset requests and relays the preset and configuration
            // messages to the other clients.
            netService.RegisterServerMessageHandler(NetMessageType.ENVIRONMENT_INITIALPRESET, SetInitialEnvironment);
            netService.RegisterServerBroadcastOthers<ChangeEnvironmentPresetNetMessage>(NetMessageType.ENVIRONMENT_CHANGEPRESET);
            netService.RegisterServerBroadcastOthers<EnvironmentConfigurationNetMessage>(NetMessageType.ENVIRONMENT_DAYTIME_WEATHER);

            // Only instructor-mode clients register handlers to apply preset and configuration
            // messages received from the server.
            if (simMode.IsInstructorMode())
            {
                presetMessageId = netService.RegisterClientMessageHandler<ChangeEnvironmentPresetNetMessage>(NetMessageType.ENVIRONMENT_CHANGEPRESET, NetChangePreset);
                networkMessageId = netService.RegisterClientMessageHandler<EnvironmentConfigurationNetMessage>(NetMessageType.ENVIRONMENT_DAYTIME_WEATHER, NetDaytimeWeather);
            }

            // Local enable, disable, configuration and validation events are forwarded to the
            // network from here on.
            OnModifierEnabled += OnPresetChanged;
            OnModifierDisabled += OnPresetChanged;
            OnValidateFail += NetModifierNotAvailable;
            OnEnvConfiguration += OnConfigChanged;

            // Asks the server for the current presets; the server answers through
            // SetInitialEnvironment.
            netService.ClientSendMessageToServer(NetMessageType.ENVIRONMENT_INITIALPRESET, new ChangeEnvironmentPresetNetMessage());
            netService.ClientSendMessageToServer(NetMessageType.ENVIRONMENT_DAYTIME_WEATHER, new EnvironmentConfigurationNetMessage());
        }

        private void NetDispose()
        {
            // Mirrors the subscriptions made in InitNet.
            OnModifierEnabled -= OnPresetChanged;
            OnModifierDisabled -= OnPresetChanged;
            OnValidateFail -= NetModifierNotAvailable;
            OnEnvConfiguration -= OnConfigChanged;

            netService.UnRegisterClientMessageHandler(networkMessageId);
            netService.UnRegisterClientMessageHandler(presetMessageId);
        }

        private void OnPresetChanged(IModifierEnvironment preset)
        {
            if (applyingNetChange)
            {
                return;
            }
            // Sent for both enable and disable. The receiver calls SetModifier with the type, and
            // the toggle in SetEnvironment turns a deactivatable modifier off when it is already
            // enabled.
            netService.ClientSendMessageToServer(NetMessageType.ENVIRONMENT_CHANGEPRESET, new ChangeEnvironmentPresetNetMessage(preset.ModifierType));
        }

        private void OnConfigChanged(TDaytime daytime, TWeather weather, TAmbient ambient, TIntensity intensity)
        {
            if (applyingNetChange)
            {
                return;
            }
            netService.ClientSendMessageToServer(NetMessageType.ENVIRONMENT_DAYTIME_WEATHER, new EnvironmentConfigurationNetMessage(daytime, weather, ambient, intensity));
        }

        /// <summary>
        /// Runs on the server for a requesting connection; the current configuration goes back
        /// through the server relay.
        /// </summary>
        private void SetInitialEnvironment(NetworkMessage message)
        {
            netService.ClientSendMessageToServer(NetMessageType.ENVIRONMENT_DAYTIME_WEATHER, new EnvironmentConfigurationNetMessage(EnvironmentConfig.CurrentDaytime, EnvironmentConfig.CurrentWeather, EnvironmentConfig.CurrentAmbient, EnvironmentConfig.CurrentIntensity));

            foreach (IModifierEnvironment preset in EnvironmentConfig.ModifiersApplied)
            {
                // Each applied preset is sent only to the connection that asked, so it can rebuild
                // the same set of modifiers.
                netService.ServerSendMessageToClient(message.conn, NetMessageType.ENVIRONMENT_CHANGEPRESET, new ChangeEnvironmentPresetNetMessage(preset.ModifierType));
            }
        }

        private void NetChangePreset(MessageBase message)
        {
            ChangeEnvironmentPresetNetMessage environmentMessage = message as ChangeEnvironmentPresetNetMessage;
            // Raised around the call so the events fired while applying are not sent back.
            applyingNetChange = true;
            SetModifier(environmentMessage.modifierType);
            applyingNetChange = false;
        }

        private void NetDaytimeWeather(MessageBase message)
        {
            EnvironmentConfigurationNetMessage daytimeWeatherMessage = message as EnvironmentConfigurationNetMessage;
            applyingNetChange = true;
            // Only the configuration values are applied here; presets arrive as separate preset
            // messages.
            SetEnvironmentConfiguration(daytimeWeatherMessage.daytime, daytimeWeatherMessage.weather, daytimeWeatherMessage.ambient, daytimeWeatherMessage.intensity);
            applyingNetChange = false;
        }

        private void NetModifierNotAvailable()
        {
            // Any validation failure, local or from a received change, is reported to the network
            // as an environment error.
            netService.ClientSendErrorMessage(NetError.ENVIRONMENT);
        }
        #endregion
    }
}
