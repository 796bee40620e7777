/*
 * Debug overlay that drives the PI/PO camera service from IMGUI buttons. Zenject calls
 * ResolveDependencies, which takes the main vehicle's 3D model at once if the vehicle service is
 * ready, or otherwise waits for its ready event. The free-camera buttons use that model and do
 * nothing until it is set. A toggle chooses whether each camera action targets both cameras or
 * only the PI or PO camera named on the button.
 */
using UnityEngine;
using TellaDor.Services;
using Zenject;
using VehicleDynamics;

public class DebugPIButtons : MonoBehaviour {

    public IAWSPIPOCameraService POCameraService;
    private IVehicleService _vehicleService;
    private GameObject vehicleGO;

    /// <summary>
    /// When true, every button passes APPLY_ON_CAMERA.BOTH; when false, the PI buttons pass
    /// PI_CAMERA and the PO buttons pass PO_CAMERA.
    /// </summary>
    private bool clone;

    [Inject]
    private void ResolveDependencies(IVehicleService vehicleService) {
        _vehicleService = vehicleService;
        if (_vehicleService.IsServiceReady) {
            vehicleGO = _vehicleService.MainVehicle.Model3D;
        } else {
            // Deferred path: vehicleGO stays null until HandleOnServiceReady runs.
            _vehicleService.OnServiceReady += HandleOnServiceReady;
        }
    }

    private void HandleOnServiceReady(IService service) {
        // Unsubscribes first so the handler runs at most once per subscription.
        _vehicleService.OnServiceReady -= HandleOnServiceReady;

        vehicleGO = _vehicleService.MainVehicle.Model3D;
    }

    void OnGUI() {
        // The label shows the current mode; clicking flips clone for all later button presses.
        if (GUI.Button(new Rect(0, 0, 200, 32), clone ? "Clone in PO" : "None")) {
            clone = !clone;
        }
        if (GUI.Button(new Rect(0, 32, 200, 32), "Instructor PI")) {
            POCameraService.NextLocalExternalCamera(clone ? APPLY_ON_CAMERA.BOTH : APPLY_ON_CAMERA.PI_CAMERA);
        }
        if (GUI.Button(new Rect(0, 64, 200, 32), "Student PI")) {
            POCameraService.NextRemoteExternalCamera(clone ? APPLY_ON_CAMERA.BOTH : APPLY_ON_CAMERA.PI_CAMERA);
        }
        if (GUI.Button(new Rect(0, 96, 200, 32), "Driving PI")) {
            POCameraService.ChangeToLocalDrivingCamera(clone ? APPLY_ON_CAMERA.BOTH : APPLY_ON_CAMERA.PI_CAMERA);
        }
        // Buttons in the second column (x = 200) use the remote driving camera, next to the local
        // one on their left.
        if (GUI.Button(new Rect(200, 96, 200, 32), "Driving Student PI")) {
            POCameraService.ChangeToRemoteDrivingCamera(clone ? APPLY_ON_CAMERA.BOTH : APPLY_ON_CAMERA.PI_CAMERA);
        }
        if (GUI.Button(new Rect(0, 128, 200, 32), "FreeCam PI")) {
            if(vehicleGO != null)
                POCameraService.ActivateFreeCamera(clone ? APPLY_ON_CAMERA.BOTH : APPLY_ON_CAMERA.PI_CAMERA, vehicleGO);
        }
        if (GUI.Button(new Rect(0, 160, 200, 32), "Instructor PO")) {
            POCameraService.NextLocalExternalCamera(clone ? APPLY_ON_CAMERA.BOTH : APPLY_ON_CAMERA.PO_CAMERA);
        }
        if (GUI.Button(new Rect(0, 192, 200, 32), "Student PO")) {
            POCameraService.NextRemoteExternalCamera(clone ? APPLY_ON_CAMERA.BOTH : APPLY_ON_CAMERA.PO_CAMERA);
        }
        if (GUI.Button(new Rect(0, 218, 200, 32), "Driving PO")) {
            POCameraService.ChangeToLocalDrivingCamera(clone ? APPLY_ON_CAMERA.BOTH : APPLY_ON_CAMERA.PO_CAMERA);
        }
        if (GUI.Button(new Rect(200, 218, 200, 32), "Driving Student PO")) {
            POCameraService.ChangeToRemoteDrivingCamera(clone ? APPLY_ON_CAMERA.BOTH : APPLY_ON_CAMERA.PO_CAMERA);
        }
        if (GUI.Button(new Rect(0, 240, 200, 32), "FreeCam PO")) {
            if (vehicleGO != null)
                POCameraService.ActivateFreeCamera(clone ? APPLY_ON_CAMERA.BOTH : APPLY_ON_CAMERA.PO_CAMERA, vehicleGO);
        }
    }
}
