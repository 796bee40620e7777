using System;
using UnityEngine;

namespace VehicleDynamics.Sensor
{
    /// <summary>
    /// The vehicle's attitude: its euler angles as -180..180 degrees (x pitch, y heading, z roll),
    /// normalised per axis by maxAngles to -1..1 and shaped by nonLinearBias.
    /// </summary>
    [Serializable]
    public class Rotation : ISensor, IVehiclePhysicsReliant
    {
        public Vector3 maxAngles = new Vector3(15f, 180f, 15f);
        public Vector3 nonLinearBias = Vector3.zero;

        [HideInInspector]
        public Vector3 rawRotation;
        [HideInInspector]
        public Vector3 normalizedRotation;

        private VehiclePhysics.VehicleBase vehicle;

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase)
        {
            vehicle = vehiclebase;
        }

        public void Sample()
        {
            var euler = vehicle.transform.eulerAngles;
            rawRotation = new Vector3(Mathf.DeltaAngle(0f, euler.x), Mathf.DeltaAngle(0f, euler.y), Mathf.DeltaAngle(0f, euler.z));
            normalizedRotation = new Vector3(
                SensorMath.SignedNonLinear(rawRotation.x / maxAngles.x, nonLinearBias.x),
                SensorMath.SignedNonLinear(rawRotation.y / maxAngles.y, nonLinearBias.y),
                SensorMath.SignedNonLinear(rawRotation.z / maxAngles.z, nonLinearBias.z));
        }
    }
}
