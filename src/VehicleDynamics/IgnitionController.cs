using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// The ignition of a vehicle whose key is not written by the key input (a motorcycle's key and
    /// kill switch): the key's position as set, and the ignition's state, which is the key's
    /// unless blocked (off then, e.g. with an empty tank). The state reaches the vehicle as the key
    /// on the input channel of the data bus (-1 off, 0 contact, 1 start).
    /// </summary>
    public class IgnitionController : MonoBehaviour, IIgnitionController, IVehiclePhysicsReliant
    {
        private const int InputKey = 9;

        private VehicleBase vehicle;
        private IgnitionState keyStatus = IgnitionState.Off;
        private bool isBlocked;

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            vehicle = vehiclebase;
            WriteKey();
        }

        public IgnitionState Status { get { return isBlocked ? IgnitionState.Off : keyStatus; } }

        public IgnitionState KeyStatus { get { return keyStatus; } }

        public bool IsBlocked { get { return isBlocked; } }

        public void SetKeyStatus(IgnitionState newStatus)
        {
            keyStatus = newStatus;
            WriteKey();
        }

        public void SetBlocked(bool isBlocked)
        {
            this.isBlocked = isBlocked;
            WriteKey();
        }

        private void WriteKey()
        {
            if (vehicle != null)
            {
                vehicle.data.Set(Channel.Input, InputKey, (int)Status - 1);
            }
        }
    }
}
