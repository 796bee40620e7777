/*
 * Drives the interior glass effects of a windshield rig. It finds the camera and particle system
 * under the given object and sets damage flags on a glass material. When a weather modifier is
 * enabled, it turns the rig on or off and copies that modifier's preset for the current intensity
 * into the particle bursts and two rain shader values. Callers pass the material on every call;
 * the helper keeps only the rig.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TellaDor.Vehicles;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;

public class GlassHelper {
    private Camera camera;

    public ParticleSystem particleSystem;
        
    /// <summary>
    /// Shader float names: the two glass-state flags are written as 0 or 1, and the rain pair gets
    /// values taken from a preset.
    /// </summary>
    public const string BROKEN_GLASS_SHADER_PROPERTY = "_BrokenGlass";
    public const string MUD_GLASS_SHADER_PROPERTY = "_MudIntensity";
    public const string STATIC_RAIN_INTENSITY = "_StaticRainIntensity";
    public const string RAIN_REFRACTION_INTENSITY = "_RainRefractionIntensity";

    private GameObject windshieldGo;
    /// <summary>
    /// Weather types that switch the windshield rig on; other applied modifiers switch it off.
    /// </summary>
    private List<TModifiers> _modifiersActivate = new List<TModifiers>() { TModifiers.HAIL, TModifiers.RAINY, TModifiers.SNOW };

    /// <summary>
    /// Both lookups search the rig and its children and take the first match. If there is none, the
    /// field stays null and later camera or particle use fails.
    /// </summary>
    public GlassHelper(GameObject windshieldGo) {
        this.windshieldGo = windshieldGo;
        camera = windshieldGo.GetComponentInChildren<Camera>();
        particleSystem = windshieldGo.GetComponentInChildren<ParticleSystem>();
    }

    public Camera Camera{
        get {
            return camera;
        }
    }
    /// <summary>
    /// CLEAN clears only the mud flag. The broken flag goes back to 0 only for a state that falls
    /// through to default, so BROKEN followed by CLEAN leaves the glass broken.
    /// </summary>
    public void SetInteriorGlassState(Material glassMaterial, GLASS_STATE glassState) {
        switch (glassState) {
            case GLASS_STATE.BROKEN:
                glassMaterial.SetFloat(BROKEN_GLASS_SHADER_PROPERTY, 1);
                break;
            case GLASS_STATE.MUD:
                glassMaterial.SetFloat(MUD_GLASS_SHADER_PROPERTY, 1);
                break;
            case GLASS_STATE.CLEAN:
                glassMaterial.SetFloat(MUD_GLASS_SHADER_PROPERTY, 0);
                break;
            default:
                glassMaterial.SetFloat(BROKEN_GLASS_SHADER_PROPERTY, 0);
                break;
        }
    }
    public void EnvModifier(IModifierEnvironment modifierEnvironment, Material glassMaterial, IEnvironmentService environmentService) {
        // The loop stops at the first wanted modifier, leaving the rig active; each unwanted entry
        // before it switches the rig off. An empty list leaves the rig as it was.
        foreach (var modifier in environmentService.EnvironmentConfig.ModifiersApplied) {
            if (this._modifiersActivate.Contains(modifier.ModifierType)) {
                this.windshieldGo.SetActive(true);
                break;
            } else {
                this.windshieldGo.SetActive(false);
            }
        }
        
        // The intensity enum's integer value indexes the preset table, so an intensity whose value
        // is 2 picks SetsModifier[2]. Other modifier types only get the on/off toggle above.
        if (modifierEnvironment is RainyModifier) {
            RainyModifier environment = (RainyModifier)modifierEnvironment;
            var sets = environment.SetsModifier[(int)environmentService.EnvironmentConfig.CurrentIntensity];
            ApplyRainPreset(sets, glassMaterial);
        }
        
        else if (modifierEnvironment is HailModifier) {
            HailModifier environment = (HailModifier)modifierEnvironment;
            var sets = environment.SetsModifier[(int)environmentService.EnvironmentConfig.CurrentIntensity];
            ApplyHailPreset(sets, glassMaterial);
        }
        
        else if (modifierEnvironment is SnowModifier) {
            SnowModifier environment = (SnowModifier)modifierEnvironment;
            var sets = environment.SetsModifier[(int)environmentService.EnvironmentConfig.CurrentIntensity];
            ApplySnowPreset(sets, glassMaterial);
        }
    }

    private void ConfigurateParticleSystem(Vector2 burstVector2, float speed) {
        // One burst at 0.5 s, with minimum and maximum counts taken from x and y and truncated to
        // short: (10.7, 20) gives 10 and 20.
        var burst = new ParticleSystem.Burst(0.5f, (short)burstVector2.x, (short)burstVector2.y);
        // The new array replaces every burst set on the emission module before.
        particleSystem.emission.SetBursts(new ParticleSystem.Burst[] { burst });
        particleSystem.startSpeed = speed;
    }
    private void ApplyRainPreset(RainyModifier.Sets modifierEnvironment, Material glassMaterial) {
        ConfigurateParticleSystem(modifierEnvironment.BurstParticles, modifierEnvironment.StartSpeedParticles);
        glassMaterial.SetFloat(STATIC_RAIN_INTENSITY, modifierEnvironment.StaticRainIntensity);
        glassMaterial.SetFloat(RAIN_REFRACTION_INTENSITY, modifierEnvironment.RainRefractionIntensity);
    }
    /// <summary>
    /// Hail writes the same rain shader properties as rain; only the preset type differs.
    /// </summary>
    private void ApplyHailPreset(HailModifier.Sets modifierEnvironment, Material glassDescriptor) {
        ConfigurateParticleSystem(modifierEnvironment.BurstParticles, modifierEnvironment.StartSpeedParticles);
        glassDescriptor.SetFloat(STATIC_RAIN_INTENSITY, modifierEnvironment.StaticRainIntensity);
        glassDescriptor.SetFloat(RAIN_REFRACTION_INTENSITY, modifierEnvironment.RainRefractionIntensity);
    }

    /// <summary>
    /// Snow also drives the rain shader pair from its own preset.
    /// </summary>
    private void ApplySnowPreset(SnowModifier.Sets modifierEnvironment, Material glassDescriptor) {
        ConfigurateParticleSystem(modifierEnvironment.BurstParticles, modifierEnvironment.StartSpeedParticles);
        glassDescriptor.SetFloat(STATIC_RAIN_INTENSITY, modifierEnvironment.StaticRainIntensity);
        glassDescriptor.SetFloat(RAIN_REFRACTION_INTENSITY, modifierEnvironment.RainRefractionIntensity);
    }
}
