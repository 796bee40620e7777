namespace TellaDor.Services.Interop
{
    /// <summary>
    /// Result of the interop service's system check.
    /// </summary>
    public interface ISystemCheckResult : IInterOpResult
    {
    }
}
