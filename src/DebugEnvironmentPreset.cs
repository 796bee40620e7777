/*
 * Debug environment preset that carries only a weather value and one intensity. Every other sky,
 * light, fog, wind, post-processing and driving property returns a fixed neutral value (null,
 * zero, false, white or a fixed enum), whatever the weather.
 */
using TellaDor.Services;


using UnityEngine;



public class DebugEnvironmentPreset {

    private TWeather weather;

    /// <summary>
    /// This one intensity feeds both RainIntensity and SnowIntensity.
    /// </summary>
    private float intensity;

    /// <summary>
    /// Leaves weather at its default value and intensity at 0.
    /// </summary>
    public DebugEnvironmentPreset() {
    }

    public DebugEnvironmentPreset(TWeather weather, float intensity) {
        this.weather = weather;
        this.intensity = intensity;
    }



    public TWeather Weather {
        get {
            return weather;
        }

        set {
            weather = value;
        }

    }

    /// <summary>
    /// Returns the same stored value as SnowIntensity; a preset built with intensity 0.7 reports
    /// 0.7 for both rain and snow.
    /// </summary>
    public float RainIntensity {
        get {

            return intensity;

        }
    }

    public float SnowIntensity {
        get {

            return intensity;

        }
    }

    /// <summary>
    /// No file backs this preset, so Path and Folder are null.
    /// </summary>
    public string Path {
        get { return null; }
    }

    /// <summary>
    /// Only stored here; nothing in this class reads it.
    /// </summary>
    public string ConfigurationId {
        get;
        set;
    }

    public string Folder {
        get { return null; }
    }

    /// <summary>
    /// Daytime and Scenary are fixed to DAY and MountainPass for every instance.
    /// </summary>
    public TDaytime Daytime {
        get { return TDaytime.DAY; }
    }

    public TScenary Scenary {
        get { return TScenary.MountainPass; }

    }

    /// <summary>
    /// The sky values below are null, zero or white whatever Weather holds.
    /// </summary>
    public Material SkyboxMaterial {
        get { return null; }

    }

    public float SunSize {
        get { return 0; }

    }

    public float AtmosphereThickness {
        get { return 0; }

    }

    public Color SkyTint {
        get { return Color.white; }

    }

    public Color Ground {
        get { return Color.white; }

    }

    public float Exposure {
        get { return 0; }

    }

    public Color TintColor {
        get { return Color.white; }
    }

    public float RotationSky {
        get { return 0; }

    }

    public Cubemap CubemapSky {
        get { return null; }

    }

    public float AmbientIntensity {
        get { return 0; }

    }

    public float ReflectionIntensity {
        get { return 0; }

    }

    public int ReflectionBounces {
        get { return 0; }

    }

    /// <summary>
    /// No sun light or cookie is provided; both return null.
    /// </summary>
    public Light SunLight {
        get { return null; }
    }

    public Vector3 RotationLight {
        get { return Vector3.zero; }
    }

    public Color ColorSun {
        get { return Color.white; }
    }

    public float IntensitySun {
        get { return 0; }

    }

    public int BounceIntensitySun {
        get { return 0; }

    }

    public Texture2D Cookie {
        get { return null; }

    }

    public float WetAssetIntensity {
        get { return 0; }

    }

    public float SnowyAssetIntensity {
        get { return 0; }

    }

    /// <summary>
    /// Particles, fog densities and wind strengths below all report off or zero.
    /// </summary>
    public bool WeatherParticles {
        get { return false; }

    }

    public Color FogColor {
        get { return Color.white; }

    }

    public float FogDensity {
        get { return 0; }
    }

    public float StartDistanceFog {
        get { return 0; }

    }

    public float DipFogDensity {
        get { return 0; }

    }

    public float BeamFogDensity {
        get { return 0; }

    }

    public float AntifogDensity {
        get { return 0; }

    }

    /// <summary>
    /// Null, so no wind zone object comes with this preset.
    /// </summary>
    public UnityEngine.WindZone WindZone {

        get { return null; }

    }

    public float MainWind {

        get { return 0; }

    }

    /// <summary>
    /// Every post-processing toggle below returns false, and its tuning values return zero or
    /// white.
    /// </summary>
    public bool ToggleCandelaSSRR {
        get { return false; }
    }

    public bool ToggleTonemapping {
        get { return false; }

    }

    public float ExposureAdjustmentTonemapping {
        get { return 0; }
    }

    public bool ToggleSsao {
        get { return false; }

    }

    public float RadiusSsao {
        get { return 0; }

    }

    public bool ToggleSunShafts {
        get { return false; }

    }

    public Color SunColorSunShafts {
        get { return Color.white; }
    }

    public Color SunThresholdSunShafts {
        get { return Color.white; }

    }

    public float SunShaftIntensitySunShafts {
        get { return 0; }

    }

    public bool ToggleVaca {
        get { return false; }
    }

    public float IntensityVaca {
        get { return 0; }

    }

    public float ChromaticAberrationVaca {
        get { return 0; }
    }

    public bool ToggleBloom {
        get { return false; }

    }

    public float IntensityBloom {
        get { return 0; }
    }

    public float ThresholdBloom {
        get { return 0; }
    }

    public bool ToggleAntialiasing {
        get { return false; }

    }

    public float EdgeThresholdMinAntialiasing {
        get { return 0; }

    }

    public float EdgeThresholdAntialiasing {
        get { return 0; }

    }

    public float EdgeSharpnessAntialiasing {
        get { return 0; }

    }

    public float ArtificialLight {
        get { return 0; }

    }

    public bool ActivateEmissionLight {
        get { return false; }

    }

    public float BrightnessEmissionLight {
        get { return 0; }

    }

    public Color ColorEmissionLight {
        get { return Color.white; }

    }

    /// <summary>
    /// A zero vector, so no wind force is applied.
    /// </summary>
    public Vector3 WindForce {
        get { return Vector3.zero; }
    }

    /// <summary>
    /// Returns 0 like the other numeric settings.
    /// </summary>
    public float Adherence {
        get { return 0; }

    }

    /// <summary>
    /// All driving requirement and warning flags below return false, including BadWeather, whatever
    /// Weather is set to.
    /// </summary>
    public bool CarLightsRequired {
        get { return false; }

    }

    public bool AntifogLightsRequired {
        get { return false; }

    }

    public bool WipersRequired { get { return false; } }

    public bool BeamLightsForbidden {
        get { return false; }

    }

    public bool CautiousDriving {
        get { return false; }
    }

    public bool BadWeather { get {
            return false;
        }
    }
}
