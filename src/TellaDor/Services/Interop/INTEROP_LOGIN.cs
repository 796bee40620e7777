namespace TellaDor.Services.Interop
{
    /// <summary>
    /// Codes, in the INTEROP_CONTROLLER group, of a login exchange that failed on the simulator's
    /// side: a reply that could not be read (the serializer's InvalidOperationException) or any
    /// other exception.
    /// </summary>
    public enum INTEROP_LOGIN
    {
        GENERAL_EXCEPTION = ErrorCodes.CODE_INTEROP_UNKNOWN_ERROR,
        RESPONSE_FAULT = ErrorCodes.CODE_INTEROP_CANNOT_PARSE_XML
    }
}
