/*
 * Groups the engine, ground and ABS vibration sensors, and forwards both the vehicle setup and
 * each Sample call to all three in that order.
 */
using System;

namespace VehicleDynamics.Sensor
{
    [Serializable]
    public class Vibration : ISensor, IVehiclePhysicsReliant
    {
        /// <summary>
        /// All three must be assigned before SetVehiclePhysics or Sample is called.
        /// </summary>
        public EngineVibration engineVibration;
        public GroundVibration groundVibration;
        public AbsVibration absVibration;

        public void Sample()
        {
            engineVibration.Sample();
            groundVibration.Sample();
            absVibration.Sample();
        }
        public void SetVehiclePhysics(VehiclePhysics.VehicleBase v)
        {
            engineVibration.SetVehiclePhysics(v);
            groundVibration.SetVehiclePhysics(v);
            absVibration.SetVehiclePhysics(v);
        }
    }
}
