// Stand-in for UNet's UnityEngine.Networking.NetworkManager: starts and stops the server, the client or
// both (host), and turns connection events into overridable callbacks. The server listens on this
// machine at networkPort (0: a free port, see NetworkServer.listenPort); a client connects to
// networkAddress:networkPort (an address of this machine); the host's own client is in-process.
// spawnPrefabs (and playerPrefab) are registered with ClientScene when a client starts.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;

        [SerializeField] private string m_NetworkAddress = "localhost";
        [SerializeField] private int m_NetworkPort = 7777;
        [SerializeField] private GameObject m_PlayerPrefab;
        [SerializeField] private List<GameObject> m_SpawnPrefabs = new List<GameObject>();

        public NetworkClient client;

        public string networkAddress
        {
            get => m_NetworkAddress;
            set => m_NetworkAddress = value;
        }

        public int networkPort
        {
            get => m_NetworkPort;
            set => m_NetworkPort = value;
        }

        public GameObject playerPrefab
        {
            get => m_PlayerPrefab;
            set => m_PlayerPrefab = value;
        }

        public List<GameObject> spawnPrefabs => m_SpawnPrefabs;

        public bool isNetworkActive { get; private set; }

        private void Awake()
        {
            singleton = this;
        }

        private void OnDestroy()
        {
            if (ReferenceEquals(singleton, this)) singleton = null;
        }

        public bool StartServer()
        {
            if (!StartServerInternal()) return false;
            isNetworkActive = true;
            return true;
        }

        private bool StartServerInternal()
        {
            if (!NetworkServer.Listen(m_NetworkPort)) return false;
            NetworkServer.RegisterHandler(MsgType.Connect, msg => OnServerConnect(msg.conn));
            NetworkServer.RegisterHandler(MsgType.Disconnect, msg => OnServerDisconnect(msg.conn));
            NetworkServer.RegisterHandler(MsgType.Ready, msg => OnServerReady(msg.conn));
            isNetworkActive = true;
            OnStartServer();
            return true;
        }

        public NetworkClient StartClient()
        {
            client = new NetworkClient();
            RegisterClientMessages(client);
            isNetworkActive = true;
            client.Connect(m_NetworkAddress, m_NetworkPort);
            OnStartClient(client);
            return client;
        }

        public virtual NetworkClient StartHost()
        {
            OnStartHost();
            if (!StartServerInternal()) return null;
            client = ClientScene.ConnectLocalServer();
            RegisterClientMessages(client);
            OnStartClient(client);
            return client;
        }

        private void RegisterClientMessages(NetworkClient c)
        {
            c.RegisterHandler(MsgType.Connect, msg => OnClientConnect(msg.conn));
            c.RegisterHandler(MsgType.Disconnect, msg => OnClientDisconnect(msg.conn));
            c.RegisterHandler(MsgType.NotReady, msg =>
            {
                ClientScene.OnNotReady(msg);
                OnClientNotReady(msg.conn);
            });
            if (m_PlayerPrefab != null) ClientScene.RegisterPrefab(m_PlayerPrefab);
            foreach (GameObject prefab in m_SpawnPrefabs)
                if (prefab != null) ClientScene.RegisterPrefab(prefab);
        }

        public void StopHost()
        {
            OnStopHost();
            StopServer();
            StopClient();
        }

        public void StopServer()
        {
            if (!NetworkServer.active) return;
            OnStopServer();
            NetworkServer.Shutdown();
            isNetworkActive = false;
        }

        public void StopClient()
        {
            OnStopClient();
            if (client != null)
            {
                client.Shutdown();
                client = null;
            }
            isNetworkActive = NetworkServer.active;
        }

        public virtual void OnServerConnect(NetworkConnection conn)
        {
        }

        /// <summary>
        /// Empty in this stub, whereas UNet's default destroys the leaving connection's player
        /// objects (NetworkServer.DestroyPlayersForConnection), so here they stay on the server
        /// after the client goes.
        /// </summary>
        public virtual void OnServerDisconnect(NetworkConnection conn)
        {
        }

        /// <summary>A client said it is ready; the default marks it ready (it then gets the spawned objects).</summary>
        public virtual void OnServerReady(NetworkConnection conn)
        {
            NetworkServer.SetClientReady(conn);
        }

        /// <summary>Connected to the server; the default tells the server this client is ready.</summary>
        public virtual void OnClientConnect(NetworkConnection conn)
        {
            // Only tells the server this client is ready; UNet's default also adds a player when
            // autoCreatePlayer is set, but this stub adds none, so a subclass must create the
            // player itself.
            if (!ClientScene.ready) ClientScene.Ready(conn);
        }

        /// <summary>Lost the server; the default stops the client.</summary>
        public virtual void OnClientDisconnect(NetworkConnection conn)
        {
            StopClient();
        }

        public virtual void OnClientNotReady(NetworkConnection conn)
        {
        }

        public virtual void OnStartHost()
        {
        }

        public virtual void OnStartServer()
        {
        }

        public virtual void OnStartClient(NetworkClient client)
        {
        }

        public virtual void OnStopHost()
        {
        }

        public virtual void OnStopServer()
        {
        }

        public virtual void OnStopClient()
        {
        }
    }
}
