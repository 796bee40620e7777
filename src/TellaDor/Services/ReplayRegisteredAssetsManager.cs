using System;
using System.Collections.Generic;
using TellaDor.Services.Replay;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Keeps the replay assets of each file version. Prefabs loaded at run time (from bundles) are
    /// registered first and join the current version's assets when ApplyRuntimeRegister runs.
    /// </summary>
    public class ReplayRegisteredAssetsManager
    {
        public const ReplayVersion CurrentVersion = ReplayVersion.v0;

        private readonly Dictionary<ReplayVersion, ReplayRegisteredAsset> assetsByVersion = new Dictionary<ReplayVersion, ReplayRegisteredAsset>();

        private readonly List<GameObject> runtimeRegistered = new List<GameObject>();

        /// <summary>
        /// Only objects with a ReplayIdentity can be replayed; for the others it returns false.
        /// </summary>
        public bool RegisterRuntimeGameObject(GameObject go)
        {
            if (ObjectUtil.IsNull(go.GetComponent<ReplayIdentity>()))
                return false;

            runtimeRegistered.Add(go);
            return true;
        }

        public void ApplyRuntimeRegister(Action onRegistered)
        {
            ReplayRegisteredAsset assets = GetAssetsForVersion(CurrentVersion);
            foreach (GameObject go in runtimeRegistered)
            {
                assets.Register(go);
            }
            runtimeRegistered.Clear();

            onRegistered();
        }

        public ReplayRegisteredAsset GetAssetsForVersion(ReplayVersion version)
        {
            ReplayRegisteredAsset assets;
            if (!assetsByVersion.TryGetValue(version, out assets))
            {
                assets = ScriptableObject.CreateInstance<ReplayRegisteredAsset>();
                assetsByVersion.Add(version, assets);
            }
            return assets;
        }
    }
}
