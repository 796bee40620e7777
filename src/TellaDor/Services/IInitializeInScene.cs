/*
 * Hooks a participant into an orchestrator flow and scene initialization.
 */
namespace TellaDor.Services
{
    public interface IInitializeInScene
    {
        void SubscribeToFlow(IOrchestrator orchestrator);
        void InitializeInScene();
    }
}
