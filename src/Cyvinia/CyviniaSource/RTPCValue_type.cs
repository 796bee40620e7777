namespace Cyvinia.CyviniaSource
{
    /// <summary>
    /// specifiy the type to get RTPC value
    /// </summary>
    public enum RTPCValue_type
    {
        /// <summary>
        /// Gets the default value defined in the project, or the value
        /// modified through the Attenuation Editor when a non-global 
        /// game object is used.  
        /// </summary>
        RTPCValue_Default = 0,

        /// <summary>
        /// Gets the game parameter modified by all game objects.
        /// </summary>
        RTPCValue_Global,

        /// <summary>
        /// Gets the game parameter for a specific game object.
        /// </summary>
        RTPCValue_GameObject,

        /// <summary>
        /// Gets the RTPC value from the game object's active voice instance.
        /// </summary>
        RTPCValue_PlayingID,

        /// <summary>
        /// The SDK does not provide the RTPC Value for this type.
        /// </summary>
        RTPCValue_Unavailable
    }
}
