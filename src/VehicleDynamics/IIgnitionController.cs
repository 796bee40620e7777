/*
 * Ignition contract exposing both the applied Status and the KeyStatus, plus a block switch.
 * IgnitionState values are Off 0, Drive 1 and Ignite 2.
 */
namespace VehicleDynamics
{
    public enum IgnitionState { Off, Drive, Ignite };

    public interface IIgnitionController
    {
        IgnitionState Status { get; }

        IgnitionState KeyStatus { get; }

        void SetKeyStatus(IgnitionState newStatus);

        bool IsBlocked { get; }

        void SetBlocked(bool isBlocked);
    }
}
