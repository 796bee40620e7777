namespace DistantLights
{
    /// <summary>
    /// Effect type used for practical lights.
    /// </summary>
    public enum ItemEffect
    {
        /// <summary>
        /// Effect for street lights.
        /// </summary>
        Pulsing,

        /// <summary>
        /// Effect for distant lights.
        /// </summary>
        Fade,

        /// <summary>
        /// No effect applied
        /// </summary>
        None
    }
}
