namespace TellaDor.Exceptions
{
    /// <summary>
    /// Error group of a source whose errors are numbered by the source itself. The web-service
    /// calls report in the interop group, where ErrorCodes lists their four-digit codes (e.g. 5115,
    /// a login timed out); a call's own return code is looked up in error_codes.xml under this
    /// group.
    /// </summary>
    public enum GroupErrorCode
    {
        WebService = ErrorCodes.GROUP_INTEROP
    }
}
