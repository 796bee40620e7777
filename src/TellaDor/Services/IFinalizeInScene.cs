/*
 * Lets an object attach to an IOrchestrator via SubscribeToFlow and expose a scene-level finalize
 * step.
 */
namespace TellaDor.Services
{
    public interface IFinalizeInScene
    {
        void SubscribeToFlow(IOrchestrator orchestrator);

        void FinalizeInScene();
    }
}
