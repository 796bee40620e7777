// Stand-in for UNet's UnityEngine.Networking.NetworkIdentity: marks a networked object and holds what the
// networking layer knows of it here: its netId (given by NetworkServer.Spawn, the same on every machine),
// its prefab's asset id, whether this machine is its server and/or a client of it, and whether this
// machine has authority over it (the server, unless spawned with a client's authority; that client).
using System;

namespace UnityEngine.Networking
{
    [DisallowMultipleComponent]
    public sealed class NetworkIdentity : MonoBehaviour
    {
        [SerializeField] private NetworkHash128 m_AssetId;
        [NonSerialized] internal NetworkInstanceId m_NetId;
        [NonSerialized] internal bool m_IsServer;
        [NonSerialized] internal bool m_IsClient;
        [NonSerialized] internal bool m_HasAuthority;
        [NonSerialized] internal NetworkConnection m_Owner;
        [NonSerialized] internal NetworkConnection m_ConnectionToServer;

        public NetworkInstanceId netId => m_NetId;

        /// <summary>The prefab's asset id; stand-in: when never set, one made from the object's name (less
        /// "(Clone)"), so a prefab and its copies, on every machine, share it.</summary>
        public NetworkHash128 assetId =>
            m_AssetId.IsValid() ? m_AssetId : NetworkHash128.FromName(gameObject.name.Replace("(Clone)", "").Trim());

        public bool isServer => m_IsServer && NetworkServer.active;

        public bool isClient => m_IsClient;

        public bool hasAuthority => m_HasAuthority;

        /// <summary>On the server: the client that has authority over the object (null: the server).</summary>
        public NetworkConnection clientAuthorityOwner => m_Owner;

        public NetworkConnection connectionToServer => m_ConnectionToServer;

        /// <summary>A copy keeps its prefab's asset id however it is renamed later (Unity serialises the id
        /// with the prefab): the stand-in takes it from the name the copy wakes with.</summary>
        private void Awake()
        {
            if (!m_AssetId.IsValid()) m_AssetId = assetId;
        }

        private void OnDestroy()
        {
            if (m_NetId.IsEmpty()) return;
            NetworkServer.Forget(this);
            ClientScene.Forget(this);
        }
    }
}
