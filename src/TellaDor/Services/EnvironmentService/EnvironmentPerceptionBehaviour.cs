/*
 * Keeps the lists of daytimes, weathers and modifiers that may be offered, and narrows them while
 * the camera is under a ceiling or while a deformable surface environment is enabled, widening
 * them again when those end. Initialize must run first: it stores the services and, unless the
 * product model is PI, attaches handlers to the camera's ceiling change, the environment service's
 * modifier-enabled event and the deformable surface's environment event. Finalize detaches the
 * same handlers and empties the lists. Under a ceiling, a current rainy, hail or snow weather is
 * swapped for cloudy and saved in _weather and _intensity with _dirty set, so leaving the ceiling
 * can put it back.
 */
using TellaDor.Configuration;
using System;
using System.Collections.Generic;
using VehiclePhysics;

namespace TellaDor.Services.EnvironmentService
{
    public class EnvironmentPerceptionBehaviour
    {
        private IConfiguration _configuration;
        private IEnvironmentService _environmentService;
        private IAWSCameraService _cameraService;
        private IDeformableSurfaceEnvironment _deformableSurfaceEnvironment;

        /// <summary>
        /// Public setters can replace these lists; the handlers below add to and remove from
        /// whichever list is set at the time.
        /// </summary>
        private List<TDaytime> _daytimeAllowed = new List<TDaytime>() { TDaytime.DAY, TDaytime.DUSK, TDaytime.NIGHT, TDaytime.DAWN };
        private List<TWeather> _weatherAllowed = new List<TWeather>() { TWeather.SUNNY, TWeather.CLOUDY, TWeather.RAINY, TWeather.ICY, TWeather.HAIL, TWeather.SNOW };
        private List<TModifier> _modifierAllowed = new List<TModifier>() { TModifier.AQUAPLANNING, TModifier.DEGRADEDASPHALT, TModifier.FOG, TModifier.OIL };

        /// <summary>
        /// Holds weathers, not modifiers: they are hidden while under a ceiling, and CeilingEnabled
        /// checks the current weather against them to decide whether to override it.
        /// </summary>
        private List<TWeather> _modifiersNotAllowedCeiling = new List<TWeather>() { TWeather.RAINY, TWeather.HAIL, TWeather.SNOW };

        /// <summary>
        /// These entries are removed from WeatherAllowed and ModifierAllowed while a deformable
        /// surface environment is enabled, and appended back when it is disabled.
        /// </summary>
        private List<TWeather> _weathersNotAllowedDeformableSurface = new List<TWeather>() { TWeather.ICY };
        private List<TModifier> _modifiersNotAllowedDeformableSurface = new List<TModifier>() { TModifier.AQUAPLANNING, TModifier.DEGRADEDASPHALT, TModifier.OIL };

        /// <summary>
        /// True only between a ceiling override and either leaving the ceiling or a modifier being
        /// enabled; while true, _weather and _intensity hold the weather to restore.
        /// </summary>
        private bool _dirty;
        private TWeather _weather;
        private TIntensity _intensity;

        public EnvironmentPerceptionBehaviour()
        {
        }

        public List<TDaytime> DaytimeAllowed
        {
            get { return _daytimeAllowed; }
            set { _daytimeAllowed = value; }
        }

        public List<TWeather> WeatherAllowed
        {
            get { return _weatherAllowed; }
            set { _weatherAllowed = value; }
        }

        public List<TModifier> ModifierAllowed
        {
            get { return _modifierAllowed; }
            set { _modifierAllowed = value; }
        }

        public void Initialize(IEnvironmentService environmentService, IAWSCameraService cameraService, IConfiguration configuration, IEnvironmentComponents environmentComponents)
        {
            _configuration = configuration;
            _environmentService = environmentService;
            _cameraService = cameraService;
            _deformableSurfaceEnvironment = environmentComponents.DeformableSurfaceEnvironment;

            // For a PI product model the references are kept but no handler is attached, and
            // Finalize returns early on the same check.
            if (configuration.ProductModel.IsPI) { return; }

            _cameraService.MainCamera.GetComponent<LogicCamera>().PerceptionController.OnCeilingChanged += new Action<bool>(OnCeilingChanged);

            _environmentService.OnModifierEnabled += new ModifierChange(OnModifierEnabled);

            if (ObjectUtil.IsNotNull(_deformableSurfaceEnvironment))
            {
                _deformableSurfaceEnvironment.OnEnvEvent += new EnvironmentEventDelegate(OnDeformableSurfaceEnvironment);
            }

        }

        public void Finalize()
        {
            // A null _configuration means Initialize never ran, so there is nothing to detach.
            if (ObjectUtil.IsNull(_configuration) || _configuration.ProductModel.IsPI) { return; }

            // Removing a newly built delegate works because C# delegate equality compares target
            // and method, so it matches the one added in Initialize.
            _cameraService.MainCamera.GetComponent<LogicCamera>().PerceptionController.OnCeilingChanged -= new Action<bool>(OnCeilingChanged);

            _environmentService.OnModifierEnabled -= new ModifierChange(OnModifierEnabled);

            if (ObjectUtil.IsNotNull(_deformableSurfaceEnvironment))
            {
                _deformableSurfaceEnvironment.OnEnvEvent -= new EnvironmentEventDelegate(OnDeformableSurfaceEnvironment);
            }

            _daytimeAllowed.Clear();
            _daytimeAllowed = null;

            _weatherAllowed.Clear();
            _weatherAllowed = null;

            _modifierAllowed.Clear();
            _modifierAllowed = null;

            _modifiersNotAllowedCeiling.Clear();
            _modifiersNotAllowedCeiling = null;
        }

        private void OnModifierEnabled(IModifierEnvironment environmentModifier)
        {
            // Enabling any modifier drops the pending restore, so a later CeilingDisabled keeps
            // what was chosen meanwhile instead of reapplying the saved weather.
            _dirty = false;
        }

        private void OnCeilingChanged(bool OnCeiling)
        {
            if (OnCeiling) { CeilingEnabled(); }
            else { CeilingDisabled(); }
        }

        private void CeilingEnabled()
        {
            // List.Remove drops only the first matching entry per call, so each ceiling weather
            // loses one occurrence from WeatherAllowed.
            foreach (TWeather ceilingNotAllowed in _modifiersNotAllowedCeiling) { WeatherAllowed.Remove(ceilingNotAllowed); }

            // Example: with current weather RAINY, the weather and intensity are saved, CLOUDY
            // with NONE is applied and _dirty is set; with SUNNY nothing is overridden.
            if (!_modifiersNotAllowedCeiling.Contains(_environmentService.EnvironmentConfig.CurrentWeather)) { return; }

            _weather = _environmentService.EnvironmentConfig.CurrentWeather;
            _intensity = _environmentService.EnvironmentConfig.CurrentIntensity;

            _environmentService.OverrideModifier(TWeather.CLOUDY, TIntensity.NONE);

            _dirty = true;
        }

        private void CeilingDisabled()
        {
            // The ceiling weathers are appended without a presence check and before the restore
            // test, so the list is widened whether or not an override happened.
            WeatherAllowed.AddRange(_modifiersNotAllowedCeiling);

            if (!_dirty) { return; }

            _environmentService.OverrideModifier(_weather, _intensity);

            _dirty = false;
        }

        private void OnDeformableSurfaceEnvironment(IEnvironmentEvent environmentEvent, bool isEnabled)
        {
            // Disabled appends ICY and the three surface modifiers back to the allowed lists;
            // enabled removes one occurrence of each.
            if (!isEnabled)
            {
                WeatherAllowed.AddRange(_weathersNotAllowedDeformableSurface);
                ModifierAllowed.AddRange(_modifiersNotAllowedDeformableSurface);
            }
            else
            {
                foreach (TWeather weather in _weathersNotAllowedDeformableSurface) { WeatherAllowed.Remove(weather); }

                foreach (TModifier modifier in _modifiersNotAllowedDeformableSurface) { ModifierAllowed.Remove(modifier); }
            }
        }

    }


}
