using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;

/// <summary>
/// Joins a vehicle's pieces to its physics: the vehicle's dynamics hand it the physics' vehicle
/// when they are set, for the pieces below it (e.g. camera pivots jointed to the body) to reach.
/// </summary>
public class VPPIntegration : MonoBehaviour, IVehiclePhysicsReliant
{
    public VehicleBase vehicle;

    public void SetVehiclePhysics(VehicleBase vehiclebase)
    {
        vehicle = vehiclebase;
    }
}
