namespace TellaDor.Services
{
    /// <summary>
    /// Outcome of a service operation. A failure is reported as an error group (the group of
    /// ErrorCodes it belongs to), with the failing object (ObjectOfError) as the code.
    /// </summary>
    public enum ReturnCodes
    {
        EXECUTION_SUCESSFUL = ErrorCodes.CODE_NO_ERROR,
        SERVICE_INITIALIZATION_FAILED = ErrorCodes.GROUP_SERVICES,
        SIMFLEET_VALIDATE_SYSTEM_FAILD = ErrorCodes.GROUP_SIMFLEET,
        SIMFLEET_AUTHENTICATION_TYPE_FAILD = ErrorCodes.GROUP_SIMFLEET
    }
}
