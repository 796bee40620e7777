using System;
using System.Collections.Generic;
using TellaDor.Services.AWSCamera;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using UnityEngine.Networking;

namespace TellaDor.Services
{
    /// <summary>
    ///  Represents a value for the weather of simulator. 
    ///  value 1 is the lowest value and vales_count-1 is the worst one.
    /// </summary>
    public enum TWeather
    {
        /// <summary>
        /// Ordered from the mildest weather to the harshest.
        /// </summary>
        SUNNY,
        CLOUDY,
        RAINY,
        ICY,
        HAIL,
        SNOW
    }

    /// <summary>
    ///  Represents a value for the wind intensity of simulator. 
    ///  value 1 is the lowest value and vales_count-1 is the worst one.   
    /// </summary>
    public enum TIntensity
    {
        /// <summary>
        /// Ordered from no intensity up to HIGH.
        /// </summary>
        NONE,
        LOW,
        MODERATE,
        HIGH
    }

    /// <summary>
    /// Times of day.
    /// </summary>
    public enum TDaytime
    {
        DAY,
        DUSK,
        NIGHT,
        DAWN
    }

    /// <summary>
    /// Base ambient of the scenery.
    /// </summary>
    public enum TAmbient
    {
        SUNNY,
        CLOUDY
    }
}

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Environment parts that are ready only once OnReady fires and IsReady is true.
    /// </summary>
    public interface IEnvironmentComponents
    {
        DustCloudEnvironment DustCloudEnvironment { get; }
        // Access to parts
        IDeformableSurfaceEnvironment DeformableSurfaceEnvironment { get; }

        //Access to the beeper component
        GameObject EnvEvents{get;}

        /// <summary>
        /// Check IsReady before using these parts.
        /// </summary>
        event Action OnReady;

        //Componentes estan listos
        bool IsReady{get;}

        //Is the wind zone
        GameObject WindZone { get; }

        //Prefab with the sun light
        GameObject SunLight { get;} 
    }

    /// <summary>
    /// The current environment settings and the modifiers applied in them.
    /// </summary>
    public interface IEnvironmentConfiguration
    {
        //Return the modifiers applied in the current setting
        List<IModifierEnvironment> ModifiersApplied { get;}

        //Current Daytime in the environment
        TDaytime CurrentDaytime { get; set; }

        //Current wheater and intensity
        TWeather CurrentWeather { get; set; }

        //Current intensity
        TIntensity CurrentIntensity { get; set; }

        //Current ambient of the scenary
        TAmbient CurrentAmbient { get; set; }
    }
}
