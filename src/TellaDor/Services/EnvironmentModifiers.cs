using System.Collections.Generic;
using TellaDor.Services.AWSCamera;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using UnityEngine.Networking;

namespace TellaDor.Services
{
    /// <summary>
    /// Whether a modifier comes from the default settings or from the exercise.
    /// </summary>
    public enum TCaseModifier
    {
        // Settings defined by default
        BASE,

        // Settings defined by the exercise
        EVENT
    }

    /// <summary>
    /// The subset of modifiers that alter the road surface and visibility.
    /// </summary>
    public enum TModifier
    {
        FOG,
        AQUAPLANNING,
        OIL,
        DEGRADEDASPHALT
    }

    /// <summary>
    /// Every modifier kind; each manager and camera effect handles one of them.
    /// </summary>
    public enum TModifiers
    {
        AMBIENT,
        ARTIFICIAL_LIGHTS,
        AQUAPLANNING,
        DEGRADED_ASPHALT,
        FOG,
        HAIL,
        ICY,
        OIL,
        RAINY,
        SNOW,
        WIND
    }

    /// <summary>
    /// Raised with the modifier that changed.
    /// </summary>
    public delegate void ModifierChange(IModifierEnvironment environmentModifier);

    public delegate void ModifierValidate();
}

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// UP and DOWN are relative steps, LOW to HIGH are absolute levels, and NONE and NULL are both
    /// kept.
    /// </summary>
    public enum TActionIntensity
    {
        NONE,
        UP,
        DOWN,
        LOW,
        MODERATE,
        HIGH,
        NULL
    }

    /// <summary>
    /// Manages one modifier kind: it validates against the enabled set, applies, reverts and
    /// disposes.
    /// </summary>
    public interface IModifiersManager
    {
        TModifiers TModifiers { get; }

        void Initialize();

        /// <summary>
        /// Receives every enabled modifier, keyed by kind, so validation can take the others into
        /// account.
        /// </summary>
        bool Validate(Dictionary<TModifiers, IModifierEnvironment> modifiersEnabled);

        List<ModifierEnvironment> Apply(IModifierEnvironment modifierEnvironment);
        void Revert();

        void Dispose();

        /// <summary>
        /// Returns the modifiers that result from setting the given intensity.
        /// </summary>
        List<ModifierEnvironment> SetModifier(IModifierEnvironment modifierEnvironment, TIntensity intensity);
    }

    /// <summary>
    /// Describes one environment modifier from its settings file.
    /// </summary>
    public interface IModifierEnvironment
    {
        // Full path to modifier settings file 
        string Path { get; }
        
        // utilizado para identificar, para evitar usar el path, que estaria relacionado con los ficheros
        string ConfigurationId { get; set; }

        // Env modifiers folder
        string Folder { get; }

        // Case of the modifier: base or event
        TCaseModifier TypeCaseModifier { get; }

        // Type of the modifier: aquaplanning, oil...
        TModifiers ModifierType { get; }

        // Intensity of the modifier
        TIntensity DefaultIntensity { get; }

        // Environment event ID (1: wind, 2: hail..)
        int EventID { get; }

        //Env. localization key (menu_windy, menu_hail,...)
        string LocalizationKey { get; }
    }
}
