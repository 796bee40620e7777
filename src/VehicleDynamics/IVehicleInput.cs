/*
 * Driver input contract: throttle, service, hand, front, rear and trailer brakes, clutch, retarder
 * position, key state and steering. Trailer brake is read as a bool but set as a float.
 */
namespace VehicleDynamics
{
    public interface IVehicleInput : IComponent
    {
        float Throttle();

        bool IsBraking();

        int KeyState();

        bool IsHandbrake();

        float FrontBrake();

        float RearBrake();

        float ClutchPedal();

        int RetarderPosition();

        bool IsTrailerBrake();

        void SetTrailerBrake(float brake);

        float Steer();
    }
}
