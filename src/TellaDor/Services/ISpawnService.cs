/*
 * Scene service that loads entities by name and spawns them locally or over the network. It also
 * destroys or releases objects, and raises a separate event for each kind of spawn.
 */
using System;
using UnityEngine;

namespace TellaDor.Services
{
    public interface ISpawnService : ISceneService
    {

        event Action<GameObject> OnGOSpawn;
        event Action<GameObject> OnNetSpawn;
        event Action<GameObject> OnReplaySpawn;

        bool IsEntityAvailable(string entityName);
        void LoadEntity(string entityName);
        void GetEntity(string entityName, Action<GameObject> onLoad);

        GameObject Spawn(string entityname);
        GameObject Spawn(GameObject prefab);
        /// <summary>
        /// Unlike Spawn, SafeSpawn and GetEntity hand the object back through a callback instead of
        /// returning it.
        /// </summary>
        void SafeSpawn(string entityName, Action<GameObject> onLoad);

        void NetSpawn(GameObject prefab, Action<GameObject> onNetSpawn);
        void Destroy(GameObject goToDestroy);
        void Destroy(GameObject goToDestroy, float time);
        void Release(GameObject go);

    }
}
