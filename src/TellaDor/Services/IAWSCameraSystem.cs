/*
 * Low-level camera operations. They apply a pivot, a behaviour and a LogicCameraSetting to a
 * camera, change its behaviour, pivot or render mode, and create a LogicCamera from a setting.
 */
using UnityEngine;

namespace TellaDor.Services
{
    public interface IAWSCameraSystem
    {
        void ApplyUsing(ILogicCamera camera, AWSCamera.Pivot pivot, CAMERA_BEHAVIOUR cameraBehaviour, GameObject cameraBehaviourTarget, LogicCameraSetting setting);

        void ApplyUsing(ILogicCamera camera, AWSCamera.Pivot pivot, AWSCamera.ICameraBehaviourData behaviour, LogicCameraSetting setting);

        /// <summary>
        /// This overload accepts a plain GameObject where the others need an ILogicCamera.
        /// </summary>
        void ApplyUsing(GameObject camera, AWSCamera.Pivot pivot, AWSCamera.ICameraBehaviourData behaviour, LogicCameraSetting setting);

        void ChangeBehaviour(ILogicCamera camera, AWSCamera.ICameraBehaviourData behaviour);

        void ChangePivot(ILogicCamera camera, AWSCamera.Pivot pivot, AWSCamera.PIVOT_TYPE type);

        void ChangeRenderMode(ILogicCamera camera, LogicCameraSetting setting);

        LogicCamera CreateCamera(LogicCameraSetting setting);
    }
}
