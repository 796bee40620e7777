namespace TellaDor.Exceptions
{
    /// <summary>
    /// Error groups of the simulator's own parts, named by the callers of SMKException and of the
    /// services' failure events; each is the group of the matching region of ErrorCodes.
    /// </summary>
    public static class SMKError
    {
        /// <summary>
        /// The services' group (the group the scene services report a second instance in).
        /// </summary>
        public const int ERROR_TELLADOR = ErrorCodes.GROUP_SERVICES;

        public const int ERROR_DATA_BUS = ErrorCodes.GROUP_DATABUS;
    }
}
