namespace TellaDor.Exceptions
{
    /// <summary>
    /// Codes of the GUI group (ErrorType.InitializationError); the values are the codes of
    /// error_codes.xml.
    /// </summary>
    public enum DisplayErrorCode
    {
        /// <summary>
        /// A HUD element type asked for is not in the type map.
        /// </summary>
        GUIcreateElement = ErrorCodes.CODE_TYPE_PREFAB_NOT_DEFINED,
        /// <summary>
        /// The HUD element prefabs of the type map could not be cached.
        /// </summary>
        GUIErrorParse = ErrorCodes.CODE_GUI_ERR_CACHE_TYPE_HUDELEMENTS
    }
}
