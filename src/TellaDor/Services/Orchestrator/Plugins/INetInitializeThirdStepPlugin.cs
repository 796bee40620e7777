namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// The third of the network start steps of a scene.
    /// </summary>
    public interface INetInitializeThirdStepPlugin : IOrchestratorPlugin
    {
    }
}
