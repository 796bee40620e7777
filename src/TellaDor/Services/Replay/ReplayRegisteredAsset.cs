using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// The prefabs a replay file of one version can spawn, found by their replay id.
    /// </summary>
    public class ReplayRegisteredAsset : ScriptableObject
    {
        public List<GameObject> prefabs = new List<GameObject>();

        /// <summary>
        /// A prefab already held under the same replay id is not added again.
        /// </summary>
        public void Register(GameObject prefab)
        {
            if (ObjectUtil.IsNull(GetPrefabByReplayId(prefab.GetComponent<ReplayIdentity>().ReplayId)))
                prefabs.Add(prefab);
        }

        /// <summary>
        /// Null when no prefab has that replay id.
        /// </summary>
        public GameObject GetPrefabByReplayId(string replayId)
        {
            foreach (GameObject prefab in prefabs)
            {
                ReplayIdentity identity = prefab.GetComponent<ReplayIdentity>();
                if (ObjectUtil.IsNotNull(identity) && identity.ReplayId == replayId)
                    return prefab;
            }
            return null;
        }
    }
}
