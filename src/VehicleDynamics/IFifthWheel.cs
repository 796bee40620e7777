/*
 * Coupling contract: read or set whether the fifth wheel is coupled, plus the component lifecycle.
 */
namespace VehicleDynamics
{
    public interface IFifthWheel : IComponent
    {
        bool IsCoupled { get; }

        void SetState(bool isCoupled);
    }
}
