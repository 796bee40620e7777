/*
 * Holds a light prefab's Light arrays by category, its blink interval and the names of the
 * materials to collect from the parent vehicle's skinned mesh. The controller reads all of these
 * through the getters.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VehicleLightsDescriptor : SMKBehaviour
{
    public string[] materialNames;
    /// <summary>
    /// Passed to every Blink coroutine, but the controller reads only the main vehicle's value.
    /// </summary>
    public float blinkTime = 0.5f;
    
    public Light[] positionLights;
    public Light[] beamLights;
    public Light[] fullBeamLights;
    public Light[] rearFogLights;
    public Light[] frontFogLights;
    public Light[] leftBlinkerLights;
    public Light[] rightBlinkerLights;
    public Light[] rearGearLights;
    public Light[] brakeLights;
    public Light[] rearEmergencyLights;
    public Light[] rotatingLights;
    VehicleMeshDescriptor vehicle;

    /// <summary>
    /// Each read builds a new list of the mesh's shared materials whose names appear in
    /// materialNames once Unity's " (Instance)" suffix is stripped, skipping duplicates. For
    /// example, "Glass (Instance)" matches an entry "Glass".
    /// </summary>
    public List<Material> LightsMaterial
    {
        get
        {
            List<Material> allMaterials = new List<Material>();
            foreach (var material in Vehicle.mainSkinnedMesh.sharedMaterials)
            {
                if (materialNames.Contains(material.name.Replace(" (Instance)", string.Empty)) && !allMaterials.Contains(material))
                    allMaterials.Add(material);
            }
            return allMaterials;
        }
    }

    /// <summary>
    /// Found lazily by searching the parent and its children, inactive ones included, then cached.
    /// Without a parent the value stays null and the search is retried on the next read, so the
    /// descriptor must be parented before LightsMaterial is read.
    /// </summary>
    public VehicleMeshDescriptor Vehicle
    {
        get
        {
            if (ObjectUtil.IsNull(vehicle) && ObjectUtil.IsNotNull(transform.parent))
            {
                vehicle = transform.parent.GetComponentInChildren<VehicleMeshDescriptor>(true);
            }
            return vehicle;
        }
    }

    public Light[] PositionLights
    {
        get { return positionLights; }
    }

    public Light[] BeamLights
    {
        get { return beamLights; }
    }

    public Light[] FullBeamLights
    {
        get { return fullBeamLights; }
    }

    public Light[] RearFogLights
    {
        get { return rearFogLights; }
    }

    public Light[] FrontFogLights
    {
        get { return frontFogLights; }
    }

    public Light[] LeftBlinkerLights
    {
        get { return leftBlinkerLights; }
    }

    public Light[] RightBlinkerLights
    {
        get { return rightBlinkerLights; }
    }

    public Light[] RearGearLights
    {
        get { return rearGearLights; }
    }

    public Light[] BrakeLights
    {
        get { return brakeLights; }
    }

    public Light[] RearEmergencyLights
    {
        get { return rearEmergencyLights; }
    }

    public Light[] RotatingLights
    {
        get { return rotatingLights; }
    }

    public float BlinkTime
    {
        get { return blinkTime; }
    }

    public override void SMKOnDisable()
    {
    }
}
