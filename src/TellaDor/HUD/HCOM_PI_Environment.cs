/*
 * Mirrors the environment settings (time of day, weather and weather intensity) on an instructor
 * panel. InitializeComponent reads the current values from the injected environment service's
 * EnvironmentConfig and paints them. It then subscribes to the service's configuration event and
 * to the network service's error event. Later configuration changes repaint the panel through
 * OnEnvironmentConfigurationChange. An ENVIRONMENT network error repaints it from the service's
 * stored config. OnEnable and OnDisable reattach and detach both handlers as the panel is shown or
 * hidden.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HCOM_PI_Environment : InstructorHComponent
    {
        HDES_PI_Environment _environmentDescriptor;

        [Inject]
        private IEnvironmentService environmentService;

        [Inject]
        private INetworkMessageService networkMessageService;

        public HCOM_PI_Environment()
        {

        }

        [Inject]
        public void PostInject()
        {

        }

        public override void ShowComponent(object screenData)
        {
            base.ShowComponent(screenData);   
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            _environmentDescriptor = (HDES_PI_Environment)descriptor;

            SetDaytime(environmentService.EnvironmentConfig.CurrentDaytime);
            SetWeather(environmentService.EnvironmentConfig.CurrentWeather);
            SetIntensity(environmentService.EnvironmentConfig.CurrentIntensity);
            environmentService.OnEnvConfiguration += OnEnvironmentConfigurationChange;
            networkMessageService.onNetError += RestoreCurrentState;
        }

        /// <summary>
        /// Reacts only to NetError.ENVIRONMENT and ignores any other error. It reads back the
        /// service's current config, so the buttons show the state the service still records.
        /// </summary>
        void RestoreCurrentState(NetError obj)
        {
            if (obj.Equals(NetError.ENVIRONMENT))
            {
                OnEnvironmentConfigurationChange(environmentService.EnvironmentConfig.CurrentDaytime, environmentService.EnvironmentConfig.CurrentWeather,
                    environmentService.EnvironmentConfig.CurrentAmbient, environmentService.EnvironmentConfig.CurrentIntensity);
            }
        }

        void OnValidateFail()
        {
        }

        /// <summary>
        /// Ambient is received to match the event's signature but is not shown; only daytime,
        /// weather and intensity are painted.
        /// </summary>
        void OnEnvironmentConfigurationChange(TDaytime daytime, TWeather weather, TAmbient ambient, TIntensity intensity)
        {
            SetDaytime(daytime);
            SetWeather(weather);
            SetIntensity(intensity);
        }


        /// <summary>
        /// Turns on the Toggle for the given time of day, with DUSK mapping to SunsetButton. It
        /// only switches one toggle on and never switches the others off here. An unlisted value
        /// leaves every toggle untouched.
        /// </summary>
        void SetDaytime(TDaytime daytime)
        {
            switch (daytime)
            {
                case TDaytime.DAWN:
                    (_environmentDescriptor.DawnButton as Toggle).isOn = true;
                    break;
                case TDaytime.DAY:
                    (_environmentDescriptor.DayButton as Toggle).isOn = true;

                    break;
                case TDaytime.DUSK:
                    (_environmentDescriptor.SunsetButton as Toggle).isOn = true;

                    break;
                case TDaytime.NIGHT:
                    (_environmentDescriptor.NightButton as Toggle).isOn = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Weather follows the same pattern: one Toggle is switched on per value, ICY maps to
        /// FrozenButton, and unlisted values change nothing.
        /// </summary>
        void SetWeather(TWeather weather)
        {
            switch (weather)
            {
                case TWeather.SUNNY:
                    (_environmentDescriptor.SunnyButton as Toggle).isOn = true;
                    break;
                case TWeather.CLOUDY:
                    (_environmentDescriptor.CloudyButton as Toggle).isOn = true;

                    break;
                case TWeather.RAINY:
                    (_environmentDescriptor.RainyButton as Toggle).isOn = true;

                    break;
                case TWeather.ICY:
                    (_environmentDescriptor.FrozenButton as Toggle).isOn = true;

                    break;
                case TWeather.HAIL:
                    (_environmentDescriptor.HailButton as Toggle).isOn = true;

                    break;

                case TWeather.SNOW:
                    (_environmentDescriptor.SnowButton as Toggle).isOn = true;

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Unlike the toggles above, intensity uses ToggleVisualActivation and sets all three
        /// buttons each time, so exactly one is active for LOW, MODERATE or HIGH.
        /// </summary>
        void SetIntensity(TIntensity intensity)
        {
            switch (intensity)
            {

                // NONE turns all three off, so no intensity is highlighted.
                case TIntensity.NONE:
                    ToggleVisualActivation(_environmentDescriptor.LowIntensityButton, false);
                    ToggleVisualActivation(_environmentDescriptor.ModerateIntensityButton, false);
                    ToggleVisualActivation(_environmentDescriptor.HighIntensityButton, false);
                    break;
                case TIntensity.LOW:
                    ToggleVisualActivation(_environmentDescriptor.LowIntensityButton, true);
                    ToggleVisualActivation(_environmentDescriptor.ModerateIntensityButton, false);
                    ToggleVisualActivation(_environmentDescriptor.HighIntensityButton, false);
                    break;
                case TIntensity.MODERATE:
                    ToggleVisualActivation(_environmentDescriptor.LowIntensityButton, false);
                    ToggleVisualActivation(_environmentDescriptor.ModerateIntensityButton, true);
                    ToggleVisualActivation(_environmentDescriptor.HighIntensityButton, false);
                    break;

                case TIntensity.HIGH:
                    ToggleVisualActivation(_environmentDescriptor.LowIntensityButton, false);
                    ToggleVisualActivation(_environmentDescriptor.ModerateIntensityButton, false);
                    ToggleVisualActivation(_environmentDescriptor.HighIntensityButton, true);
                    break;
                default:
                    break;
            }
        }
        void OnEnable()
        {
            // Before InitializeComponent the descriptor is null, and handlers attached now would
            // paint into it.
            if (_environmentDescriptor == null) return;
            OnDisable(); // drops handlers still attached (panel set up while inactive), so none is added twice
            environmentService.OnEnvConfiguration += OnEnvironmentConfigurationChange;
            networkMessageService.onNetError += RestoreCurrentState;
        }

        /// <summary>
        /// Detaches both handlers, so a hidden panel is not repainted by configuration changes or
        /// network errors.
        /// </summary>
        void OnDisable()
        {
            environmentService.OnEnvConfiguration -= OnEnvironmentConfigurationChange;
            networkMessageService.onNetError -= RestoreCurrentState;
        }
    }
}
