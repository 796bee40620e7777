using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// The driver's inputs as the vehicle has them: read back from the input channel of the data
    /// bus, where the input modules write them (pedals and steering scaled by 10000, the retarder
    /// position and the key as they are). The trailer brake, which no data bus id carries, is kept
    /// here. A motorcycle's front brake is the brake input and its rear brake the handbrake input.
    /// </summary>
    public class VehicleInput : MonoBehaviour, IVehicleInput, IVehiclePhysicsReliant
    {
        private VehicleBase vehicle;
        private float trailerBrake;

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            vehicle = vehiclebase;
        }

        public void Initialize()
        {
        }

        public void Deinitialize()
        {
        }

        public float Steer()
        {
            return Axis(0);
        }

        public float Throttle()
        {
            return Axis(1);
        }

        public bool IsBraking()
        {
            return Axis(2) > 0f;
        }

        public float FrontBrake()
        {
            return Axis(2);
        }

        public float RearBrake()
        {
            return Axis(3);
        }

        public bool IsHandbrake()
        {
            return Axis(3) > 0f;
        }

        public float ClutchPedal()
        {
            return Axis(4);
        }

        public int RetarderPosition()
        {
            return vehicle.data.Get(Channel.Input, 8);
        }

        public int KeyState()
        {
            return vehicle.data.Get(Channel.Input, 9);
        }

        public bool IsTrailerBrake()
        {
            return trailerBrake > 0f;
        }

        public void SetTrailerBrake(float brake)
        {
            trailerBrake = Mathf.Clamp01(brake);
        }

        private float Axis(int id)
        {
            return Utils.InputAxis(vehicle, id);
        }
    }
}
