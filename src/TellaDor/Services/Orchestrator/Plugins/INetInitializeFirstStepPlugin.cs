namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// The first of the network start steps of a scene.
    /// </summary>
    public interface INetInitializeFirstStepPlugin : IOrchestratorPlugin
    {
    }
}
