/*
 * Handles the debug environment service's daytime, weather and intensity requests by moving
 * through the debugPresets list. Daytime cycles through the TDaytime values on its own. Weather
 * and intensity always apply a whole preset: ApplyPreset records its index in currentPreset,
 * derives weather, intensity and ambient from it, and sends the result to OnEnvConfiguration
 * listeners. A request that no preset can satisfy changes nothing and only raises OnValidateFail.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// The other part of the debug environment service: daytime, weather and intensity step through
    /// the debug presets (one weather and one intensity each); the presets hold no modifiers, so a
    /// modifier request fails validation.
    /// </summary>
    public partial class DebugEnvironmentService
    {
        /// <summary>
        /// Index of the preset ApplyPreset last applied; NextWeather and StepIntensity both step
        /// from it.
        /// </summary>
        private int currentPreset;

        public void NextDaytime()
        {
            // Adds one and wraps by the number of TDaytime values: with three values, the value 2
            // becomes (2 + 1) % 3 = 0. The new daytime is then sent with the current weather,
            // ambient and intensity unchanged.
            SetModifier((TDaytime)(((int)CurrentDaytime + 1) % Enum.GetValues(typeof(TDaytime)).Length));
        }

        public void NextWeather()
        {
            // Scans forward from the preset after the current one, wrapping, and stops before
            // reaching the current one again. The first preset with a different weather wins: with
            // presets [SUNNY, SUNNY, RAINY] and current 0, step 1 skips index 1 and step 2 applies
            // index 2. If every preset has the same weather, nothing is applied and no failure is
            // raised.
            for (int step = 1; step < debugPresets.Count; step++)
            {
                int index = (currentPreset + step) % debugPresets.Count;
                if (debugPresets[index].Weather != CurrentWeather)
                {
                    ApplyPreset(index);
                    return;
                }
            }
        }

        public void SetModifier(TDaytime daytime)
        {
            CurrentDaytime = daytime;
            SendEnvConfiguration();
        }

        public void SetModifier(TWeather weather)
        {
            // Takes the first preset with that weather; FindIndex gives -1 when none has it, and
            // ApplyPreset turns -1 into a validation failure.
            ApplyPreset(debugPresets.FindIndex(preset => preset.Weather == weather));
        }

        public void OverrideModifier(TWeather overrideWeather, TIntensity overrideIntensity)
        {
            // A preset matches only if its rain intensity, rounded by PresetIntensity, lands
            // exactly on the requested level.
            ApplyPreset(debugPresets.FindIndex(preset => preset.Weather == overrideWeather && PresetIntensity(preset) == overrideIntensity));
        }

        public void SetModifier(TModifier modifierEnvironment)
        {
            // The presets carry no modifiers, so this and the two overloads below only report
            // failure and leave the state unchanged.
            ValidateFail();
        }

        public void SetModifier(TModifiers modifierEnvironment)
        {
            ValidateFail();
        }

        public void SetModifier(IModifierEnvironment modifierEnvironment, TIntensity intensity)
        {
            ValidateFail();
        }

        /// <summary>
        /// Up and down move to the neighbouring preset of the same weather.
        /// </summary>
        public void UpIntensity()
        {
            StepIntensity(1);
        }

        public void DownIntensity()
        {
            StepIntensity(-1);
        }

        public void SetIntensity(TActionIntensity intensity)
        {
            // UP and DOWN step to a neighbouring preset. LOW, MODERATE and HIGH are converted to
            // TIntensity by member name, so Enum.Parse throws if TIntensity has no member of that
            // name. Any other value does nothing.
            switch (intensity)
            {
                case TActionIntensity.UP:
                    UpIntensity();
                    break;
                case TActionIntensity.DOWN:
                    DownIntensity();
                    break;
                case TActionIntensity.LOW:
                case TActionIntensity.MODERATE:
                case TActionIntensity.HIGH:
                    OverrideModifier(CurrentWeather, (TIntensity)Enum.Parse(typeof(TIntensity), intensity.ToString()));
                    break;
            }
        }

        private void StepIntensity(int step)
        {
            // Only the preset directly next to the current one in the list is considered. Stepping
            // fails at either end of the list and where the weather changes, so presets reach each
            // other only when those of one weather are adjacent.
            int index = currentPreset + step;
            if (index >= 0 && index < debugPresets.Count && debugPresets[index].Weather == CurrentWeather)
                ApplyPreset(index);
            else
                ValidateFail();
        }

        /// <summary>
        /// A preset's intensity (0..1) on the intensity scale: 0 is NONE, 0.5 MODERATE, 1 HIGH.
        /// </summary>
        private static TIntensity PresetIntensity(DebugEnvironmentPreset preset)
        {
            // Scales RainIntensity by the numeric value of HIGH and rounds to the nearest level.
            // Mathf.RoundToInt rounds exact halves to the even integer.
            return (TIntensity)Mathf.RoundToInt(preset.RainIntensity * (int)TIntensity.HIGH);
        }

        private void ApplyPreset(int index)
        {
            // A negative index is FindIndex's "no match".
            if (index < 0)
            {
                ValidateFail();
                return;
            }
            currentPreset = index;
            // All fields are updated before SendEnvConfiguration, so listeners receive the new
            // values together.
            CurrentWeather = debugPresets[index].Weather;
            CurrentIntensity = PresetIntensity(debugPresets[index]);
            // The ambient follows only the weather: SUNNY gives a sunny ambient, and every other
            // weather gives a cloudy one.
            CurrentAmbient = CurrentWeather == TWeather.SUNNY ? TAmbient.SUNNY : TAmbient.CLOUDY;
            SendEnvConfiguration();
        }

        private void SendEnvConfiguration()
        {
            if (ObjectUtil.IsNotNull(OnEnvConfiguration))
                OnEnvConfiguration(CurrentDaytime, CurrentWeather, CurrentAmbient, CurrentIntensity);
        }

        private void ValidateFail()
        {
            if (ObjectUtil.IsNotNull(OnValidateFail))
                OnValidateFail();
        }
    }
}
