/*
 * Checks that the vehicle root carries the user motor, motor vehicle, sensor controller and
 * breakdown controller components. It stops at the first one missing, and only that one is named
 * in ValidateMsg.
 */
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using VehicleDynamics.Sensor;

public class MotorVehicleRootValidator : BaseVehicleDescriptor
{
    public override bool ValidateDescriptor()
    {
        if (!HasComponent<UserVehicleMotor>()) return false;
        if (!HasComponent<MotorVehicle>()) return false;
        if (!HasComponent<SensorController>()) return false;
        if (!HasComponent<BaseBreakdownController>()) return false;

        return true;
    }

    /// <summary>
    /// Looks only on this same GameObject, not on children. Unity's overloaded null comparison
    /// makes a destroyed component count as missing too.
    /// </summary>
    private bool HasComponent<T>() where T : Component
    {
        var requiredComponent = GetComponent<T>();

        if (requiredComponent == null)
        {
            ValidateMsg = $"{typeof(T).Name} not found";
            return false;
        }

        return true;
    }
}
