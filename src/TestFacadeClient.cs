using TellaDor.Services;
using Zenject;
using UnityEngine;
using VehicleDynamics;

/// <summary>
/// Debug client that has the camera service build its driving cameras (from the injected
/// settings) and offers buttons to change pivot and behaviour.
/// </summary>
public class TestFacadeClient : MonoBehaviour {
    private IAWSCameraService cameraService;
    private LogicCameraSetting[] camsettings;
    public GameObject target;
    [Inject] void Resolve(IAWSCameraService fac, LogicCameraSetting[] camset)
    {
        cameraService = fac;
        camsettings = camset;
        (cameraService as AWSPIPOCameraService).CreateDrivingCamera();        
    }
    void OnGUI()
    {
        if(GUI.Button(new Rect(0,0,128,32),"Next Scene Camera"))
        {
            cameraService.NextPivot(TellaDor.Services.AWSCamera.PIVOT_TYPE.SCENE);
        }
        if (GUI.Button(new Rect(0,35,128, 32), "Smooth follow"))
        {
            // Uses the inspector-assigned target, which may be null if none was set.
            cameraService.ChangeBehaviour(TellaDor.Services.CAMERA_BEHAVIOUR.SMOOTH_FOLLOW, target, null);
        }
        
    }
    
}
