/*
 * Hooks OnPivotChanged to the camera service's OnCameraPivotChanged event in InitManager and
 * unhooks it in FinalizeManager.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services.AWSCamera;

namespace TellaDor.Services.Audio.Managers
{
    public class CameraAudioManager : BaseAudioManager
    {

        [Inject]
        private IAWSCameraService cameraService;

        protected override void InitManager() {

            cameraService.OnCameraPivotChanged += OnPivotChanged;
        }

        protected override void FinalizeManager() {

            cameraService.OnCameraPivotChanged -= OnPivotChanged;
        }

        void OnPivotChanged(ILogicCamera camera, Pivot pivot, PIVOT_TYPE type){

        }

    }
}
