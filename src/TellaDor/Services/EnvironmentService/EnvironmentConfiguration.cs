/*
 * Holds the current daytime, weather, intensity and ambient values, the list of applied modifiers
 * and a dictionary of enabled modifiers keyed by modifier type. All intensity work goes to one
 * owned EnvironmentIntensity, which Initialize links to the camera service, this configuration and
 * the environment service, so Initialize must run before the SetIntensity and OverrideIntensity
 * calls. Finalize clears the collections, drops them and finalizes the helper.
 */
using System.Collections.Generic;
using TellaDor.Services.EnvironmentService;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public class EnvironmentConfiguration : IEnvironmentConfiguration
    {
        private TDaytime _currentDaytime;
        private TWeather _currentWeather;
        private TIntensity _currentIntensity;
        private TAmbient _currentAmbient;
        private EnvironmentIntensity _envIntensity = new EnvironmentIntensity();
        /// <summary>
        /// The property exposes no setter, but callers still get the live list and can change its
        /// contents.
        /// </summary>
        private List<IModifierEnvironment> _modifiersApplied = new List<IModifierEnvironment>();
        private Dictionary<TModifiers, IModifierEnvironment> _modifiersEnabledDictionary = new Dictionary<TModifiers, IModifierEnvironment>();
        
        
        public TDaytime CurrentDaytime
        {
            get => _currentDaytime;
            set => _currentDaytime = value;
        }

        public TWeather CurrentWeather
        {
            get => _currentWeather;
            set => _currentWeather= value;
        }

        public TIntensity CurrentIntensity
        {
            get => _currentIntensity;
            set => _currentIntensity = value;
        }

        public TAmbient CurrentAmbient
        {
            get => _currentAmbient;
            set => _currentAmbient = value;
        }

        public List<IModifierEnvironment> ModifiersApplied
        {
            get => _modifiersApplied;
        }

        public Dictionary<TModifiers, IModifierEnvironment> ModifiersEnabledDictionary
        {
            get => _modifiersEnabledDictionary;
            // Only code in the same assembly can swap in a different dictionary.
            internal set => _modifiersEnabledDictionary = value;
        }

        public void Initialize(EnvironmentService environmentService, IAWSCameraService cameraService)
        {
            _envIntensity.Initialize(cameraService, this, environmentService);
        }

        internal void SetIntensity(TWeather tModifier)
        {
            _envIntensity.SetIntensity(tModifier);
        }

        public void SetIntensity(TWeather tModifier, TActionIntensity actionIntensity)
        {
            _envIntensity.SetIntensity(tModifier, actionIntensity);
        }

        public void OverrideIntensity(TWeather currentWeather, TIntensity overrideIntensity)
        {
            _envIntensity.OverrideIntensity(currentWeather, overrideIntensity);
        }

        public void Finalize()
        {
            // Call this only once: afterwards ModifiersApplied and ModifiersEnabledDictionary
            // return null, and a second call would throw on Clear.
            _modifiersApplied.Clear();
            _modifiersApplied = null;
            _modifiersEnabledDictionary.Clear();
            _modifiersEnabledDictionary = null;
            _envIntensity.Finalize();
        }
    }
}
