using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-vehicle placement of the cab cameras: one entry per camera, in the order the camera layers
/// hold their cameras.
/// </summary>
public class CameraVehicleData : ScriptableObject {

    [SerializeField] private List<CameraData> _cameras = new List<CameraData>();

    public CameraData GetData(int index)
    {
        return _cameras[index];
    }
}
