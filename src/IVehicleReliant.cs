/*
 * Contract for components that receive a VehicleDynamics vehicle through SetVehicle.
 */
using UnityEngine;
using VehicleDynamics;



public interface IVehicleReliant
{
    void SetVehicle(Vehicle vehicle);
}
