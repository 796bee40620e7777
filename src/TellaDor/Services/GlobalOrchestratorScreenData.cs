using TellaDor.HUD.DataObject;

namespace TellaDor.Services
{
    /// <summary>
    /// Data handed to the loading screen while the global services initialise: the orchestrator
    /// running them, whose progress and completion events the screen can follow.
    /// </summary>
    public class GlobalOrchestratorScreenData : ScreenData
    {
        public GlobalOrchestratorFromList GlobalOrchestrator;
    }
}
