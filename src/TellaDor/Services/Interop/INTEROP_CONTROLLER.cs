namespace TellaDor.Services.Interop
{
    /// <summary>
    /// Error group of the interop service's own results: the interop group of ErrorCodes, where the
    /// operation codes of INTEROP_EXECUTION_TYPE (5115, 5215, ...) are its timeouts.
    /// </summary>
    public enum INTEROP_CONTROLLER
    {
        ID = ErrorCodes.GROUP_INTEROP
    }
}
