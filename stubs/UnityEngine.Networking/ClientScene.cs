// Stand-in for UNet's UnityEngine.Networking.ClientScene: the client's view of the networked objects.
// Prefabs registered here are what the client instantiates when the server spawns an object with the
// same asset id; spawned objects are found by netId (FindLocalObject). Ready tells the server this client
// wants spawns and RPCs. ConnectLocalServer makes the host's own in-process client.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class ClientScene
    {
        private static readonly Dictionary<NetworkInstanceId, NetworkIdentity> s_Objects = new Dictionary<NetworkInstanceId, NetworkIdentity>();
        private static readonly Dictionary<NetworkHash128, GameObject> s_Prefabs = new Dictionary<NetworkHash128, GameObject>();

        public static Dictionary<NetworkInstanceId, NetworkIdentity> objects => s_Objects;

        public static Dictionary<NetworkHash128, GameObject> prefabs => s_Prefabs;

        public static bool ready { get; private set; }

        public static NetworkConnection readyConnection { get; private set; }

        public static GameObject FindLocalObject(NetworkInstanceId netId)
        {
            if (s_Objects.TryGetValue(netId, out NetworkIdentity identity) && identity != null) return identity.gameObject;
            return null;
        }

        /// <summary>Registers a prefab (it needs a NetworkIdentity) under its asset id.</summary>
        public static void RegisterPrefab(GameObject prefab)
        {
            NetworkIdentity identity = prefab == null ? null : prefab.GetComponent<NetworkIdentity>();
            if (identity == null)
            {
                Debug.LogError("Could not register '" + (prefab == null ? "null" : prefab.name) + "' since it contains no NetworkIdentity component");
                return;
            }
            s_Prefabs[identity.assetId] = prefab;
        }

        /// <summary>Tells the server (MsgType.Ready) that this client wants spawns and RPCs.</summary>
        public static bool Ready(NetworkConnection conn)
        {
            if (ready)
            {
                Debug.LogError("A connection has already been set as ready. There can only be one.");
                return false;
            }
            // UNet's Ready refuses only a null connection. This stub also refuses a connection
            // that is not connected, and the error text still says null in that case.
            if (conn == null || !conn.m_Connected)
            {
                Debug.LogError("Ready() called with invalid connection object: conn=null");
                return false;
            }
            conn.Send(MsgType.Ready, new EmptyMessage());
            ready = true;
            readyConnection = conn;
            readyConnection.isReady = true;
            return true;
        }

        /// <summary>The host's own client, linked to the active server in-process.</summary>
        public static NetworkClient ConnectLocalServer()
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("ConnectLocalServer: the server is not active");
                return null;
            }
            var client = new NetworkClient();
            client.ConnectLocal();
            return client;
        }

        internal static void ClearReady()
        {
            ready = false;
            readyConnection = null;
        }

        internal static void OnNotReady(NetworkMessage msg)
        {
            msg.conn.isReady = false;
            if (ReferenceEquals(msg.conn, readyConnection)) ClearReady();
        }

        internal static void OnObjectSpawn(NetworkMessage msg)
        {
            var spawn = msg.ReadMessage<SpawnMessage>();
            NetworkIdentity identity = NetworkServer.active ? NetworkServer.FindIdentity(spawn.netId) : null;
            if (identity == null && s_Objects.TryGetValue(spawn.netId, out NetworkIdentity known) && known != null) identity = known;
            if (identity == null)
            {
                // Spawning here only instantiates the registered prefab and records it. No spawn
                // handler is consulted, no initial state is read and OnStartClient is not called,
                // whereas UNet does all three for an object it spawns on a client.
                if (!s_Prefabs.TryGetValue(spawn.assetId, out GameObject prefab) || prefab == null)
                {
                    Debug.LogError("Failed to spawn server object, did you forget to add it to the NetworkManager? assetId=" + spawn.assetId + " netId=" + spawn.netId);
                    return;
                }
                GameObject obj = Object.Instantiate(prefab, spawn.position, spawn.rotation);
                identity = obj.GetComponent<NetworkIdentity>();
                identity.m_NetId = spawn.netId;
                identity.m_HasAuthority = spawn.hasAuthority;
            }
            identity.m_IsClient = true;
            identity.m_ConnectionToServer = msg.conn;
            s_Objects[spawn.netId] = identity;
        }

        internal static void OnObjectDestroy(NetworkMessage msg)
        {
            NetworkInstanceId netId = msg.reader.ReadNetworkId();
            if (!s_Objects.TryGetValue(netId, out NetworkIdentity identity)) return;
            s_Objects.Remove(netId);
            if (identity == null) return;
            identity.m_IsClient = false;
            // The host's own client only forgets it: the object there is the server's own.
            if (!identity.isServer && !(msg.conn is LocalConnection)) Object.Destroy(identity.gameObject);
        }

        internal static void Forget(NetworkIdentity identity)
        {
            if (s_Objects.TryGetValue(identity.netId, out NetworkIdentity known) && ReferenceEquals(known, identity))
                s_Objects.Remove(identity.netId);
        }

        internal static void Reset()
        {
            s_Objects.Clear();
            s_Prefabs.Clear();
            ClearReady();
        }
    }

    /// <summary>An object the server spawned: netId, asset id, place, and whether the receiver owns it.</summary>
    internal sealed class SpawnMessage : MessageBase
    {
        public NetworkInstanceId netId;
        public NetworkHash128 assetId;
        public Vector3 position;
        public Quaternion rotation;
        public bool hasAuthority;

        public SpawnMessage()
        {
        }

        public SpawnMessage(NetworkIdentity identity, NetworkConnection receiver)
        {
            netId = identity.netId;
            assetId = identity.assetId;
            position = identity.transform.position;
            rotation = identity.transform.rotation;
            hasAuthority = ReferenceEquals(identity.m_Owner, receiver);
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(netId);
            writer.Write(assetId);
            writer.Write(position);
            writer.Write(rotation);
            writer.Write(hasAuthority);
        }

        public override void Deserialize(NetworkReader reader)
        {
            netId = reader.ReadNetworkId();
            assetId = reader.ReadNetworkHash128();
            position = reader.ReadVector3();
            rotation = reader.ReadQuaternion();
            hasAuthority = reader.ReadBoolean();
        }
    }

    internal sealed class EmptyMessage : MessageBase
    {
    }
}
