/*
 * Scene service contract for environment state. It cycles daytime and weather, sets modifiers
 * through several SetModifier overloads, overrides weather with a chosen intensity, and steps
 * intensity up or down. Events report modifiers being enabled, disabled or failing validation, and
 * a whole configuration through EnvironmentConfig.
 */
using UnityEngine;

namespace TellaDor.Services
{
    public interface IEnvironmentService : ISceneService
    {
        event ModifierChange OnModifierEnabled;
        event ModifierChange OnModifierDisabled;
        event ModifierValidate OnValidateFail;
        event EnvironmentConfig OnEnvConfiguration;

        EnvironmentService.IEnvironmentConfiguration EnvironmentConfig { get; }

        void NextDaytime();

        void NextWeather();

        void SetModifier(TDaytime daytime);

        /// <summary>
        /// The parameter is named sunny but accepts any TWeather value.
        /// </summary>
        void SetModifier(TWeather sunny);

        void OverrideModifier(TWeather overrideWeather, TIntensity overrideIntensity);

        void SetModifier(TModifier modifierEnvironment);

        void SetModifier(TModifiers modifierEnvironment);

        void SetModifier(EnvironmentService.IModifierEnvironment modifierEnvironment, TIntensity intensity);

        /// <summary>
        /// Aumenta la intensidad del efecto climático
        /// </summary>
        void UpIntensity();

        /// <summary>
        /// Decrementa la intensidad del efecto climático
        /// </summary>
        void DownIntensity();

        void SetIntensity(EnvironmentService.TActionIntensity intensity);
    }
}
