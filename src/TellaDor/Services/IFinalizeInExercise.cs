/*
 * Lets an object attach to an IOrchestrator via SubscribeToFlow and expose an exercise-level
 * finalize step.
 */
namespace TellaDor.Services
{
    public interface IFinalizeInExercise
    {
        void SubscribeToFlow(IOrchestrator orchestrator);

        void FinalizeInExercise();
    }
}
