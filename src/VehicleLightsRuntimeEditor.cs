/*
 * Debug tool toggled by an input action. It gathers the Light components of the main vehicle and
 * of every trailer, shows an on-screen panel for editing range, spot angle, color, intensity and
 * shadows live, and can dump those values to a semicolon-separated file. Lights are grouped under
 * descriptor object names and reloaded each time the tool is toggled.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using TellaDor.Services;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using Zenject;

public class VehicleLightsRuntimeEditor : MonoBehaviour
{
    /// <summary>
    /// es-ES formats decimals with a comma. WriteLight separates fields with semicolons, which
    /// keeps these decimals inside one field.
    /// </summary>
    static protected CultureInfo cultureInfo = new CultureInfo("es-ES");

    IInputService inputService;
    IVehicleService vehicleService;
    bool shouldShow;
    Dictionary<string, List<Light>> allLightsByDescriptor = new Dictionary<string, List<Light>>();
    Vector2 scrollPosition = Vector2.zero;

    /// <summary>
    /// Zenject method injection. Without an input service the component destroys itself, since the
    /// tool could never be toggled, and OnDestroy then skips the unsubscribe.
    /// </summary>
    [Inject]
    void Resolve(IInputService input, IVehicleService vehicle)
    {
        inputService = input;
        vehicleService = vehicle;
        if (inputService == null)
        {
            Destroy(this);
            return;
        }
        inputService.SubscribeButtonPressed(OnButtonPressed, RewiredActions.Debug_VehicleLightsTool);
    }

    void OnDestroy()
    {
        if (inputService != null)
            inputService.UnsubscribeButtonPressed(OnButtonPressed, RewiredActions.Debug_VehicleLightsTool);
        allLightsByDescriptor.Clear();
        allLightsByDescriptor = null;
    }

    /// <summary>
    /// Lights are reloaded on every press, both when the panel opens and when it closes.
    /// </summary>
    private void OnButtonPressed(InputEventData obj)
    {
        LoadLights();
        shouldShow = !shouldShow;
    }

    private void LoadLights()
    {
        allLightsByDescriptor.Clear();
        VehicleLightsDescriptor descriptor = vehicleService.MainVehicle.GetComponentInVehicle<VehicleLightsDescriptor>();
        // Dictionary keys are object names; a repeated name gets a numeric suffix.
        allLightsByDescriptor.Add(descriptor.name, AllLightsFromDescriptor(descriptor));
        foreach (IUserVehicle trailer in vehicleService.Trailers)
        {
            VehicleLightsDescriptor trailerDescriptor = trailer.GetComponentInVehicle<VehicleLightsDescriptor>();
            if (ObjectUtil.IsNotNull(trailerDescriptor))
                allLightsByDescriptor.Add(UniqueDescriptorKey(trailerDescriptor.name), AllLightsFromDescriptor(trailerDescriptor));
        }
    }

    /// <summary>
    /// Appends the first free number starting at 2: if "Plow" and "Plow 2" are taken, the result is
    /// "Plow 3".
    /// </summary>
    private string UniqueDescriptorKey(string descriptorName)
    {
        string key = descriptorName;
        for (int i = 2; allLightsByDescriptor.ContainsKey(key); i++)
            key = descriptorName + " " + i;
        return key;
    }

    /// <summary>
    /// Emergency and rotating lights are not collected, so the tool neither shows nor writes them.
    /// </summary>
    private List<Light> AllLightsFromDescriptor(VehicleLightsDescriptor descriptor)
    {
        List<Light> toCopy = new List<Light>();
        toCopy.AddRange (descriptor.PositionLights);
        toCopy.AddRange(descriptor.BeamLights);
        toCopy.AddRange(descriptor.FullBeamLights);
        toCopy.AddRange(descriptor.LeftBlinkerLights);
        toCopy.AddRange(descriptor.RightBlinkerLights);
        toCopy.AddRange(descriptor.FrontFogLights);
        toCopy.AddRange(descriptor.RearFogLights);
        toCopy.AddRange(descriptor.RearGearLights);
        toCopy.AddRange(descriptor.BrakeLights);
        return toCopy;
    }

    /// <summary>
    /// Runs on every GUI event while the panel is shown, redrawing each light row from the current
    /// Light values.
    /// </summary>
    void OnGUI()
    {
        if (!shouldShow) return;
        GUILayout.BeginArea(RuntimeOnGUIUtils.GenerateAreaRectByScreenPercentages(.03f, .05f, .22f, .90f));
        if (GUILayout.Button("Write To File"))
        {
            WriteFile();
        }
        scrollPosition = GUILayout.BeginScrollView(scrollPosition);
        RuntimeOnGUIUtils.PrintTitle("----> Vehicle Lights Tool <----", TextAnchor.UpperLeft, 0,
            RuntimeOnGUIUtils.ScreenWidthPixelsByPercentage(.3f));

        foreach (string currentDescriptorName in allLightsByDescriptor.Keys)
        {
            RuntimeOnGUIUtils.PrintColoredTitle("----> " + currentDescriptorName.Replace("(Clone)", string.Empty) + " Lights <----", Color.yellow, TextAnchor.MiddleCenter, 25,  500);
            foreach (Light light in allLightsByDescriptor[currentDescriptorName])
            {
                ManageLight(light);
            }
        }
        GUILayout.EndScrollView();
        GUILayout.EndArea();
    }

    /// <summary>
    /// Reads the light's current values, lets the widgets replace them through out parameters, then
    /// writes every value back, so edits take effect at once. The toolbar order None, Hard, Soft
    /// matches the LightShadows values 0, 1, 2, which keeps the casts in both directions
    /// consistent.
    /// </summary>
    private void ManageLight(Light light)
    {
        float range = light.range;
        float spotAngle = light.spotAngle;
        Color color = light.color;
        float intensity = light.intensity;
        int shadowType = (int) light.shadows;

        GUILayout.BeginHorizontal(GUI.skin.box);

        GUILayout.BeginVertical(GUILayout.Width(RuntimeOnGUIUtils.ScreenWidthPixelsByPercentage(.03f)));
        GUILayout.Label(light.name);
        GUILayout.EndVertical();

        GUILayout.BeginVertical(GUI.skin.box);
        RuntimeOnGUIUtils.PrintIncrementalSlider("Range", range, 0.1f, out range, "0.00", 100f);
        if (light.type == LightType.Spot)
        {
            RuntimeOnGUIUtils.PrintIncrementalSlider("Spot Angle", spotAngle, 10f, out spotAngle, "0.00", 100f);
        }
        RuntimeOnGUIUtils.PrintColor("Color", color, out color);
        RuntimeOnGUIUtils.PrintIncrementalSlider("Intensity", intensity, 0.1f, out intensity, "0.00", 100f);

        shadowType = GUILayout.Toolbar(shadowType, new []{"None", "Hard Shadows", "Soft Shadows"});
        GUILayout.EndVertical();
        
        GUILayout.EndHorizontal();

        light.range = range;
        light.spotAngle = spotAngle;
        light.color = color;
        light.intensity = intensity;
        light.shadows = (LightShadows) shadowType;
    }

    /// <summary>
    /// Writes a header line for each descriptor key, followed by the lines of each of its lights.
    /// </summary>
    private void WriteFile()
    {
        List<string> fileLines = new List<string>();
        foreach (string currentDescriptorName in allLightsByDescriptor.Keys)
        {
            fileLines.Add(currentDescriptorName+ "Lights");
            foreach (Light light in allLightsByDescriptor[currentDescriptorName])
            {
                fileLines.AddRange(WriteLight(light));
            }
        }
        WriteTempFileUtils.WriteFile("Temp/VehicleLights.csv", fileLines);
    }

    /// <summary>
    /// Produces one line with the name, then one "Label;value" line per property, with spot angle
    /// only for spot lights. Color and shadows use their default ToString.
    /// </summary>
    private List<string> WriteLight(Light light)
    {
        List<string> toCopy = new List<string>();

        toCopy.Add(light.name);
        toCopy.Add("Range;" + light.range.ToString(cultureInfo));
        if (light.type == LightType.Spot)
        {
            toCopy.Add("Spot Angle;" + light.spotAngle.ToString(cultureInfo));
        }
        toCopy.Add("Color;" + light.color);
        toCopy.Add("Intensity;" + light.intensity.ToString(cultureInfo));
        toCopy.Add("Shadow Type;" + light.shadows);

        return toCopy;
    }
}
