/*
 * Scene service contract for the main camera. It exposes the camera's transform, logic camera and
 * current pivot, advances pivots by type, and swaps behaviour by enum or by behaviour data. It
 * raises events when the pivot changes and when a camera is created.
 */
using UnityEngine;

namespace TellaDor.Services
{
    public interface IAWSCameraService : ISceneService
    {
        Transform MainCamera { get; }

        ILogicCamera MainLogicCamera { get; }

        GameObject CurrentPivot { get; }

        AWSCamera.Pivot NextPivot(AWSCamera.PIVOT_TYPE pType);

        void ChangeBehaviour(CAMERA_BEHAVIOUR behaviour, GameObject target, AWSCamera.Pivot pivot);

        void ChangeBehaviour(AWSCamera.ICameraBehaviourData behaviourData, GameObject target, AWSCamera.Pivot pivot);

        event CameraPivotChanged OnCameraPivotChanged;

        event LogicCameraCreated OnCameraCreated;

        void EnableCameras(bool enable);

        void EnableCamerasWithLayer(bool enable, string layer);
    }
}
