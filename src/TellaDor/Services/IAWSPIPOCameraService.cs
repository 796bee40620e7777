/*
 * Extends the camera service with a PI camera and a PO camera, each exposed as a transform and a
 * logic camera. The switching methods take APPLY_ON_CAMERA to target PI, PO or both.
 */
using UnityEngine;

namespace TellaDor.Services
{
    public interface IAWSPIPOCameraService : IAWSCameraService
    {
        Transform PICamera { get; }

        ILogicCamera PILogicCamera { get; }

        Transform POCamera { get; }

        ILogicCamera POLogicCamera { get; }

        event CloneViewChanged OnCloneViewChanged;

        /// <summary>
        /// The OnCloneViewChanged event uses the CloneViewChanged delegate, which carries a bool of
        /// the same type as this property.
        /// </summary>
        bool CloneView { get; set; }

        void NextRemoteExternalCamera(APPLY_ON_CAMERA applyOnCamera);

        void NextLocalExternalCamera(APPLY_ON_CAMERA applyOnCamera);

        void ChangeToRemoteDrivingCamera(APPLY_ON_CAMERA applyOnCamera);

        void ChangeToLocalDrivingCamera(APPLY_ON_CAMERA applyOnCamera);

        void ActivateFreeCamera(APPLY_ON_CAMERA applyOnCamera, GameObject target);
    }
}
