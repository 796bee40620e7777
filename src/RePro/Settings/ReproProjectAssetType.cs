using System;

namespace RePro.Settings
{
    /// <summary>
    /// Describes the type of the project's bundle items.
    /// </summary>
    [Serializable]
    public enum ReproProjectAssetType
    {
        /// <summary>
        /// All assets.
        /// </summary>
        Wildcard,

        /// <summary>
        /// The bundle item is a scene.
        /// </summary>
        Scene,

        /// <summary>
        /// The bundle item is a prefab.
        /// </summary>
        Prefab,

        /// <summary>
        /// The bundle item is another asset type (FBX, JPG, etc.).
        /// </summary>
        Asset,
    }
}
