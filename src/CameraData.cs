using UnityEngine;

/// <summary>
/// Field of view and local pose of one cab camera; the orientation is in Euler degrees.
/// </summary>
[System.Serializable]
public class CameraData {
    public float fieldOfView;
    public Vector3 position;
    public Vector3 orientation;
}
