namespace TellaDor.Exceptions
{
    /// <summary>
    /// Error groups the GUI service reports with; the values are the groups of error_codes.xml.
    /// </summary>
    public enum ErrorType
    {
        InitializationError = ErrorCodes.GROUP_GUI
    }
}
