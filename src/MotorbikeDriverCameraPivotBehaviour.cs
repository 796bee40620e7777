/*
 * Leans the driver camera pivot with the motorbike. The component starts disabled and is enabled
 * once the vehicle service reports the vehicle ready and the lean controller has been fetched.
 * From then on it sets the local Z rotation each frame from the lean input.
 */
using UnityEngine;

using Zenject;



public class MotorbikeDriverCameraPivotBehaviour : MonoBehaviour {



    [Inject]

    private void Resolve(VehicleDynamics.IVehicleService vehicleService) {

        this.vehicleService = vehicleService;

        vehicleService.SubscribeVehicleReady(OnVehicleReady);

    }



    private void OnVehicleReady() {
        enabled = true;

        leanController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.IMotorcycleLean>();

    }



    private void Awake() {

        enabled = false;

    }



   

    private VehicleDynamics.IMotorcycleLean leanController;

    private VehicleDynamics.IVehicleService vehicleService;



    public float bodyMaxLean = 17;



    void Update() {
        Vector3 rotation = transform.localRotation.eulerAngles;
        var v = leanController.LeanInput;
        // With bodyMaxLean 17 and LeanInput 0.5, Z becomes -8.5 degrees; X and Y keep their
        // current angles.
        rotation.z = -v * bodyMaxLean;
        transform.localRotation = Quaternion.Euler(rotation);
    }

}
