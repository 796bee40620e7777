using System.Net.Sockets;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Cameras types currently availables
    /// </summary>
    public enum CAMERA_BEHAVIOUR
    {
        /// <summary>
        /// Numbering starts at 1; keep the values, since behaviours are chosen by number.
        /// </summary>
        PARENT = 1,
        SMOOTH_FOLLOW = 2,
        ORBITAL = 3,
        FREE = 4,
        BEZIER = 5,
        SECURITY_CAMERA = 6,
        CLONE_TRANSFORM = 7,
        SIM_DRIVER = 8,
        PARENT_FOLLOW = 9,
        SIM_DRIVER_DETACHED = 10,
        FORK_FOLLOW = 11,
        VR = 12
    }

    /// <summary>
    /// Categorías de cámara disponibles
    /// </summary>
    public enum CAMERA_TYPES
    {
        /// <summary>
        /// Camera categories; the numbers start at 0.
        /// </summary>
        EXTERNAL_CAMERA = 0,
        SCENERY_CAMERA = 1,
        TRAFFIC_CAMERA = 2,
        DRIVING_CAMERA = 3,
        FREE_CAMERA = 4,
        CINEMATIC_CAMERA = 5
    }

    /// <summary>
    /// Cámara sobre la que se aplica una acción
    /// </summary>
    public enum APPLY_ON_CAMERA
    {
        /// <summary>
        /// BOTH applies the action to the PI camera and to the PO camera.
        /// </summary>
        PI_CAMERA = 0,
        PO_CAMERA = 1,
        BOTH = 2
    }

    /// <summary>
    /// Raised when a camera moves to a new pivot of the given type.
    /// </summary>
    public delegate void CameraPivotChanged(ILogicCamera camera, AWSCamera.Pivot pivot, AWSCamera.PIVOT_TYPE type);

    /// <summary>
    /// Raised when clone view is switched on or off.
    /// </summary>
    public delegate void CloneViewChanged(bool cloneValue);
}
