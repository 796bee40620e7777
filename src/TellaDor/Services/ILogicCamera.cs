/*
 * Types for logic cameras. The enums name camera slots, render layers, layer kinds and states.
 * ILogicCamera groups a camera GameObject, its setting and its per-layer camera arrays, and lets
 * its behaviour, pivot and render mode be changed.
 */
using TellaDor.Services.AWSCamera;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Values are explicit and contiguous from 0 to 10, so they can be used as array indices or
    /// stored as plain ints.
    /// </summary>
    public enum LOGIC_CAMERAS
    {
        MAIN = 0,
        PI = 1,
        PO = 2,
        DEBUG = 3,
        EXTERNAL= 4,
        PI_EXTERNAL =5,
        PO_EXTERNAL =6,
        PI_DRIVING_REPLAY =7,
        PO_DRIVING_REPLAY =8,
        VR = 9,
        OTHER = 10
    }

    public enum LOGIC_CAMERA_LAYER_TYPE
    {
        LAYER_ENVIRONMENT,
        LAYER_VEHICLE,
        LAYER_EFFECTS,
        LAYER_GLOBAL
    }

    public enum PIVOT_SOURCE
    {
        LOCAL,
        REMOTE
    }

    /// <summary>
    /// END comes last, so its value of 12 equals the number of members before it, counting NONE.
    /// </summary>
    public enum TCameraLayerType
    {
        NONE,
        DRIVING_SEAT,
        INTERIOR,
        REARVIEW_SIDES,
        REARVIEW_CENTER,
        EXTERNAL,
        TRAFFIC,
        SCENE,
        HUD,
        PANEL,
        PI,
        PO,
        END
    }

    /// <summary>
    /// END is 5, the number of states listed before it.
    /// </summary>
    public enum TCameraState
    {
        DRIVING,
        EXTERNAL,
        TRAFFIC,
        SCENE,
        CINEMATIC,
        END
    }

    public interface ILogicCamera
    {
        // Gameobject
        GameObject CameraGameObject { get; }

        // Camera settings
        LogicCameraSetting Setting { get; }

        // VehicleRenders for the current mode (Normal or debug)
        UnityEngine.Camera[] EnvironmentCameras { get; }
        UnityEngine.Camera[] EffectsCameras { get; }
        UnityEngine.Camera[] GlobalCameras { get; }

        // Actual Behaviour
        ICameraBehaviourData CurrentBehaviour { get; }

        // Flags
        bool EnableFreeCameraInputEvents { get; set; }
        bool EnableBehaviourUpdates { get; set; }

        // Other methods
        void ChangeBehaviour (ICameraBehaviourData behaviour);
        void ChangePivot(Pivot pivot, PIVOT_TYPE type);
        /// <summary>
        /// Completion of the render mode change is signalled through a callback that receives an
        /// ILogicCamera.
        /// </summary>
        void ChangeRenderMode(LogicCameraSetting setting, System.Action<ILogicCamera> changeRenderModeCompleteAction);

        void EnableInstancedCameras(bool enable);
    }

    public delegate void LogicCameraCreated();
}
