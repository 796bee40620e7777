namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// The second of the network start steps of a scene.
    /// </summary>
    public interface INetInitializeSecondStepPlugin : IOrchestratorPlugin
    {
    }
}
