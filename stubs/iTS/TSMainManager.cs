// Stand-in for the iTS traffic TSMainManager: the road network of a scene (its lanes, each with its
// points and connectors) and the vehicle type presets; plain data.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TSMainManager : MonoBehaviour
{
    public TSLaneInfo[] lanes;
    public List<VehicleTypePreset> vehicleTypePresets = new List<VehicleTypePreset>();

    [Serializable]
    public class VehicleTypePreset
    {
    }
}
