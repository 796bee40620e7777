using System;
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;

/// <summary>
/// One kind of light of the vehicle (all its lamps, and the shader property that lights them on
/// the vehicle's materials). Its status follows its input; DoSetMethod runs the controller's set
/// method for it whenever the status changes. A disabled light (a broken one) keeps following its
/// input but shows nothing.
/// </summary>
public class VehicleLight
{
    private readonly VehicleLightsController.LightID id;
    private readonly string shaderProperty;
    private readonly List<Material> materials;
    private readonly Func<bool> getInput;
    private readonly Action<VehicleLightsController.LightID> setMethod;
    private readonly List<Light> lights;
    private bool isEnabled = true;

    public VehicleLight(VehicleLightsController.LightID id, string shaderProperty, List<Material> materials, Func<bool> getInput,
        Action<VehicleLightsController.LightID> setMethod, List<Light> lights)
    {
        this.id = id;
        this.shaderProperty = shaderProperty;
        this.materials = materials;
        this.getInput = getInput;
        this.setMethod = setMethod;
        this.lights = lights;
    }

    public bool CurrentStatus { get; private set; }

    /// <summary>
    /// Reads the input; the set method runs only when the status changes, or always when forced.
    /// </summary>
    public void DoSetMethod(bool force = false)
    {
        var status = getInput();
        if (status == CurrentStatus && !force)
        {
            return;
        }
        CurrentStatus = status;
        setMethod(id);
    }

    public void SetLights()
    {
        ShowLights(CurrentStatus);
    }

    public void SetShader()
    {
        ShowShader(CurrentStatus);
    }

    public void SetEnable(bool enabled)
    {
        isEnabled = enabled;
        SetLights();
        SetShader();
    }

    /// <summary>
    /// Turns the light on and off every blinkTime seconds, starting on, until the coroutine is
    /// stopped.
    /// </summary>
    public IEnumerator<float> Blink(float blinkTime)
    {
        var on = false;
        while (true)
        {
            on = !on;
            ShowLights(on);
            ShowShader(on);
            yield return Timing.WaitForSeconds(blinkTime);
        }
    }

    private void ShowLights(bool on)
    {
        foreach (var light in lights)
        {
            if (light != null)
            {
                light.enabled = on && isEnabled;
            }
        }
    }

    private void ShowShader(bool on)
    {
        if (string.IsNullOrEmpty(shaderProperty))
        {
            return;
        }
        foreach (var material in materials)
        {
            material.SetFloat(shaderProperty, on && isEnabled ? 1f : 0f);
        }
    }
}
