/*
 * Applies a speed-squared drag force to the parent rigidbody while the digger reports being in
 * sand, and stays disabled until the vehicle service signals the vehicle is ready.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

public class BucketDragForce : MonoBehaviour
{
    Rigidbody bucketRigidbody;
    public float k;

    //Esta pieza es la que tiene el script SandManipulator
    public SandManipulator digger;

    Vector3 drag;


    [Inject]
    private void Init(IVehicleService vehicleService)
    {
        enabled = false;
        vehicleService.SubscribeVehicleReady(OnVehicleReady);
    }

    void OnVehicleReady()
    {
        bucketRigidbody = GetComponentInParent<Rigidbody>();
        enabled = true;
    }
    void FixedUpdate()
    {
        if (digger.IsInSand)
        {
            // The force opposes velocity and grows with speed squared: velocity (2,0,0) with k 0.5
            // gives -(2,0,0)*2*0.5 = (-2,0,0).
            drag = -bucketRigidbody.velocity * bucketRigidbody.velocity.magnitude * k;
            bucketRigidbody.AddForce(drag);
        }
    }
}
