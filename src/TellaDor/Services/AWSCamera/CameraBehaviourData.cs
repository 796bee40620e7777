using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// Possible target for the camera to follow
    /// </summary>
    public enum BEHAVIOUR_TARGET
    {
        /// <summary>
        /// Follow the vehicle, or follow the GameObject that the pivot holds.
        /// </summary>
        VEHICLE,
        PIVOT_GAMEOBJECT
    }

    /// <summary>
    /// Data that sets up one camera behaviour: an id, the behaviour, the target and the pivot.
    /// </summary>
    public interface ICameraBehaviourData
    {
        // Camera ID
        string ID { get; set; }

        // Camera Behaviour
        CAMERA_BEHAVIOUR Behaviour { get; set; }
        
        // Target
        GameObject Target { get; set; }

        // Pivot Mode
        PIVOT_TYPE PivotType { get; set; }

        // Pivot
        Pivot Pivot { get; set; }
    }

    /// <summary>
    /// Pviot types
    /// </summary>
    public enum PIVOT_TYPE
    {
        /// <summary>
        /// Pivot types; each one matches a TCameraState except for the missing END.
        /// </summary>
        SCENE,
        DRIVING,
        TRAFFIC,
        EXTERNAL,
        CINEMATIC
    }
}
