/*
 * Single entry point that advances the gearbox state machine with one GearboxStateMachine.Event.
 */
namespace VehicleDynamics
{
    public interface IGearStateMachine
    {
        void NextGear(GearboxStateMachine.Event e);
    }
}
