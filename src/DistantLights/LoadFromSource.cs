namespace DistantLights
{
    /// <summary>
    /// Type of asset source from which you load a preset (project or asset bundle).
    /// </summary>
    public enum LoadFromSource
    {
        /// <summary>
        /// Load from projects
        /// </summary>
        Project,

        /// <summary>
        /// Load from asset bundles
        /// </summary>
        Bundle
    }
}
