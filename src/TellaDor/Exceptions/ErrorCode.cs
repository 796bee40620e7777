namespace TellaDor.Exceptions
{
    /// <summary>
    /// Error groups named by the callers of SMKException.
    /// </summary>
    public static class ErrorCode
    {
        /// <summary>
        /// A set-up the GUI cannot start without (e.g. no ProxyAtlas implementation configured),
        /// reported in the GUI group.
        /// </summary>
        public const int ERROR_CRITICAL = ErrorCodes.GROUP_GUI;
    }
}
