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

        /// <summary>
        /// A second instance of a scene service, in the services' group.
        /// </summary>
        public const int SERVICE_INSTANCED_TWICE = ErrorCodes.CODE_SERVICES_INSTANCED_TWICE;

        /// <summary>
        /// A read of the data bus that failed, in the data bus group.
        /// </summary>
        public const int NULL_DATA_BUS = ErrorCodes.ID_NOT_FOUND_IN_BUS;
    }
}
