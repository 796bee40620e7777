using System;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Loads entity prefabs by name and creates instances.
    /// </summary>
    public interface IAbstractEntityFactory
    {
        /// <summary>
        /// True once the named entity has been loaded.
        /// </summary>
        bool IsLoaded(string entityName);

        /// <summary>
        /// onLoad receives an instance of the entity once its prefab is loaded (the pool keeps it).
        /// </summary>
        void LoadAsset(string entityName, Action<GameObject> onLoad);

        /// <summary>
        /// Creates an instance of the named entity.
        /// </summary>
        GameObject CreateInstance(string entityName);
    }
}
