namespace TellaDor.Services.Interop
{
    /// <summary>
    /// Result of the initial login (the simulator's own sign-in with the training server).
    /// </summary>
    public interface IInitialLoginInteropResult : IInterOpResult
    {
    }
}
