/*
 * Two-step lifecycle contract: Initialize to set up a component and Deinitialize to tear it down.
 */
namespace VehicleDynamics
{
    public interface IComponent
    {
        void Initialize();

        void Deinitialize();
    }
}
