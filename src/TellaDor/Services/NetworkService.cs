/*
 * Sets up and runs the station's networking from GlobalInitialization, which must run before
 * anything else is used. That call forwards the network manager's events as this service's own,
 * starts the UDP listener and the network, and only then sets IsServiceReady. Update does nothing
 * until that flag is set. After that it drains the UDP queue filled by the listener's callback,
 * and while discovery is listening as a client it drops sessions whose broadcasts have stopped.
 * Connection and IsClientReady are set by the connect and disconnect handlers and reset by
 * StopNetwork.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Log;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Global UNET service. It creates the stations' network manager and discovery from the
    /// "NetworkManager" resource and starts the network in the mode the configuration selects: a
    /// simulator hosts, an instructor station joins it at the manager's address. Discovered sessions
    /// are kept by address and dropped when no longer announced; raw UDP messages between stations
    /// are handed to their listeners on the main thread. Services that follow its start events (the
    /// message service) are initialised before it.
    /// </summary>
    public class NetworkService : MonoBehaviour, INetworkService
    {
        /// <summary>
        /// The prefab loaded under this resource name must carry both a SimNetworkManager and a
        /// SimNetworkDiscovery component, because both are read from the same object.
        /// </summary>
        private const string NETWORK_MANAGER_RESOURCE = "NetworkManager";

        /// <summary>
        /// Seconds without a broadcast after which a session is dropped while listening.
        /// </summary>
        private const float SESSION_TIMEOUT = 5f;

        [Inject] private IConfiguration configuration;
        [Inject] private DiContainer container;

        private SimNetworkManager networkManager;
        private SimNetworkDiscovery.SimNetworkDiscovery discovery;
        private UDPClient udpClient;
        /// <summary>
        /// Filled from the UDP client's receive callback, with the message as key and the sender's
        /// ip as value. A concurrent queue lets that callback add entries while Update removes
        /// them.
        /// </summary>
        private readonly ConcurrentQueue<KeyValuePair<string, string>> udpMessages =
            new ConcurrentQueue<KeyValuePair<string, string>>();
        /// <summary>
        /// Keyed by session address, so an announcement from a known address replaces the earlier
        /// entry.
        /// </summary>
        private readonly Dictionary<string, SimulatorNetSession> sessions =
            new Dictionary<string, SimulatorNetSession>();
        /// <summary>
        /// Keyed by the prefab's NetworkIdentity asset id.
        /// </summary>
        private readonly Dictionary<NetworkHash128, GameObject> spawnableObjects =
            new Dictionary<NetworkHash128, GameObject>();

        private readonly string logTag = "Network Service";
        private IExtendedLogger logger;

        #region IService

        public string ServiceName
        {
            get { return GetType().ToString(); }
        }

        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void GlobalInitialization()
        {
            logger = LogManager.Instance.GetLogger();
            // The prefab is created through the DI container so its components get their
            // injections. DontDestroyOnLoad keeps the manager alive across scene loads.
            GameObject managerObject = container.InstantiatePrefabResource(NETWORK_MANAGER_RESOURCE);
            DontDestroyOnLoad(managerObject);
            networkManager = managerObject.GetComponent<SimNetworkManager>();
            discovery = managerObject.GetComponent<SimNetworkDiscovery.SimNetworkDiscovery>();
            // The handlers are attached before StartNetwork, so events raised while starting, such
            // as the host starting, are already forwarded.
            networkManager.HostStarted += RaiseHostStarted;
            networkManager.HostStopped += RaiseHostStopped;
            networkManager.ServerReady += ServerAddedPlayer;
            networkManager.ClientConnected += ClientConnected;
            networkManager.ClientDisconnected += ClientDisconnected;

            udpClient = new UDPClient();
            // The callback only enqueues; listeners are called later from Update.
            udpClient.OnMessageReceived += (message, ip) =>
                udpMessages.Enqueue(new KeyValuePair<string, string>(message, ip));
            udpClient.StartListener(networkManager.udpPort);

            // The network starts before IsServiceReady is set, so Update ignores the queues until
            // startup has finished.
            StartNetwork();

            IsServiceReady = true;
            if (OnServiceReady != null)
            {
                OnServiceReady(this);
            }
        }

        #endregion

        #region Network

        public NETWORK_MODE NetworkMode { get; private set; }

        public NetworkClient Client
        {
            get { return networkManager.client; }
        }

        /// <summary>
        /// Set when the client connects and cleared on disconnect or StopNetwork.
        /// </summary>
        public NetworkConnection Connection { get; set; }

        public bool IsClientReady { get; set; }

        public event Action OnHostStarted;
        public event Action OnHostStopped;
        public event ConnectionAction OnServerAddedPlayer;
        public event ConnectionAction OnClientConnected;
        public event ConnectionAction OnClientDisconnected;

        public void StartNetwork()
        {
            StartNetwork(configuration.NetworkMode);
        }

        public void StartNetwork(NETWORK_MODE mode)
        {
            logger.Log(logTag, string.Format("StartNetwork {0}", mode));
            NetworkMode = mode;
            // Any mode other than HOST or CLIENT starts nothing, but it is still stored as
            // NetworkMode.
            switch (mode)
            {
                case NETWORK_MODE.HOST:
                    networkManager.StartHost();
                    break;
                case NETWORK_MODE.CLIENT:
                    networkManager.StartClient();
                    break;
            }
        }

        public void StopNetwork()
        {
            logger.Log(logTag, string.Format("StopNetwork {0}", NetworkMode));
            // Stops whatever was started, based on the stored mode, then resets the connection
            // state to NONE whatever the mode was.
            if (NetworkMode == NETWORK_MODE.HOST)
            {
                networkManager.StopHost();
            }
            else if (NetworkMode == NETWORK_MODE.CLIENT)
            {
                networkManager.StopClient();
            }

            Connection = null;
            IsClientReady = false;
            NetworkMode = NETWORK_MODE.NONE;
        }

        /// <summary>
        /// Asks the client once it has a connection: a host's own connection to its server never
        /// reports connected in UNet.
        /// </summary>
        public bool IsConnected()
        {
            // The checks run in order, so Client.isConnected is only read once a connection exists
            // and Client is not null.
            return Connection != null && Client != null && Client.isConnected;
        }

        public bool IsClient()
        {
            return NetworkMode == NETWORK_MODE.CLIENT;
        }

        public bool IsHost()
        {
            return NetworkMode == NETWORK_MODE.HOST;
        }

        /// <summary>
        /// On the host, spawns every networked object of the loaded scenes not spawned yet; the
        /// clients get them from the host.
        /// </summary>
        public void SpawnSceneObjects()
        {
            if (!IsHost())
            {
                return;
            }

            foreach (NetworkIdentity identity in FindObjectsOfType<NetworkIdentity>())
            {
                // An empty netId means the object has not been spawned yet. A later call therefore
                // spawns only objects that appeared since the last call.
                if (identity.netId.IsEmpty())
                {
                    NetworkServer.Spawn(identity.gameObject);
                }
            }
        }

        /// <summary>
        /// Tells the server this client is ready for the spawned objects.
        /// </summary>
        public void SetClientReady()
        {
            // ClientScene.Ready is sent only once and only with a live connection. IsClientReady
            // becomes true even when no connection exists.
            if (IsConnected() && !ClientScene.ready)
            {
                ClientScene.Ready(Connection);
            }
            IsClientReady = true;
        }

        public bool RegisterSpawnableObject(GameObject go)
        {
            NetworkIdentity identity = go.GetComponent<NetworkIdentity>();
            // Without a NetworkIdentity there is no asset id, so nothing is registered.
            if (ObjectUtil.IsNull(identity))
            {
                return false;
            }

            ClientScene.RegisterPrefab(go);
            // Registering another object with the same asset id replaces the earlier one here.
            spawnableObjects[identity.assetId] = go;
            return true;
        }

        public GameObject GetRegisteredGameObject(NetworkHash128 id)
        {
            GameObject go;
            // TryGetValue leaves go null when the id was never registered.
            spawnableObjects.TryGetValue(id, out go);
            return go;
        }

        public void SetSimulationAddress(string host, string port)
        {
            networkManager.networkAddress = host;
            // int.Parse throws a FormatException for a non-numeric port. The address and port are
            // only used the next time the network starts.
            networkManager.networkPort = int.Parse(port);
        }

        public void SetSimulationScene(string scene)
        {
            // Only logs the scene name; it changes no state.
            logger.Log(logTag, string.Format("Simulation scene {0}", scene));
        }

        private void RaiseHostStarted()
        {
            if (OnHostStarted != null)
            {
                OnHostStarted();
            }
        }

        private void RaiseHostStopped()
        {
            if (OnHostStopped != null)
            {
                OnHostStopped();
            }
        }

        private void ServerAddedPlayer(NetworkConnection conn)
        {
            if (OnServerAddedPlayer != null)
            {
                OnServerAddedPlayer(conn);
            }
        }

        private void ClientConnected(NetworkConnection conn)
        {
            logger.Log(logTag, string.Format("Client connected {0}", conn));
            // Connection is stored before the event is raised, so handlers already see
            // IsConnected.
            Connection = conn;
            if (OnClientConnected != null)
            {
                OnClientConnected(conn);
            }
        }

        private void ClientDisconnected(NetworkConnection conn)
        {
            logger.Log(logTag, string.Format("Client disconnected {0}", conn));
            // The state is cleared before handlers run, so they see the client as disconnected.
            Connection = null;
            IsClientReady = false;
            if (OnClientDisconnected != null)
            {
                OnClientDisconnected(conn);
            }
        }

        #endregion

        #region Discovery

        public Dictionary<string, SimulatorNetSession> Sessions
        {
            get { return sessions; }
        }

        public event SimulatorSessionReceived OnSimulationSessionReceived;
        public event SimulatorSessionDeleted OnSimulationSessionDeleted;

        /// <summary>
        /// A station configured as a client listens for the sessions; any other announces its own
        /// as "address:port:name:status:serial", at the manager's address and the port it serves.
        /// </summary>
        public void StartDiscovery(string discoveryName, string discoveryStatus, string serialNumber)
        {
            if (configuration.NetworkMode != NETWORK_MODE.CLIENT)
            {
                // While a server runs, its real listen port is announced; otherwise the manager's
                // configured port is. The broadcast has the shape
                // "address:port:name:status:serial".
                int port = NetworkServer.active ? NetworkServer.listenPort : networkManager.networkPort;
                discovery.broadcastData = string.Join(":", networkManager.networkAddress, port.ToString(),
                    discoveryName, discoveryStatus, serialNumber);
            }

            // The mode is read from the configuration, not from the current NetworkMode, so a
            // network started in another mode through StartNetwork(mode) does not change the
            // discovery role.
            discovery.Initialize();
            if (configuration.NetworkMode == NETWORK_MODE.CLIENT)
            {
                discovery.StartAsClient();
            }
            else
            {
                discovery.StartAsServer();
            }
        }

        public void StopDiscovery()
        {
            discovery.StopBroadcast();
        }

        public void AddSimulationSession(SimulatorNetSession netSession)
        {
            // realtimeSinceStartup ignores the time scale. Every new announcement refreshes the
            // stamp and keeps the session alive.
            netSession.LastTimeStamp = Time.realtimeSinceStartup;
            sessions[netSession.Address] = netSession;
            if (OnSimulationSessionReceived != null)
            {
                OnSimulationSessionReceived(netSession, sessions);
            }
        }

        private void RemoveLostSessions()
        {
            // Iterates a copy of the values, because removing from the dictionary while
            // enumerating it directly would throw.
            foreach (SimulatorNetSession session in sessions.Values.ToList())
            {
                // A session stamped at 10.0 s is kept at 14.9 s. At 15.0 s the gap is 5.0, which
                // is not below the timeout, so the session is removed and the deletion event is
                // raised.
                if (Time.realtimeSinceStartup - session.LastTimeStamp < SESSION_TIMEOUT)
                {
                    continue;
                }

                sessions.Remove(session.Address);
                if (OnSimulationSessionDeleted != null)
                {
                    OnSimulationSessionDeleted(session.Address);
                }
            }
        }

        #endregion

        #region UDP

        public event Action<string, string> OnUdpMessageReceived;

        public void SendUdpMessage(string message, string ip)
        {
            // Uses the same udpPort the listener was started on, so the other station's listener
            // receives the message.
            udpClient.SendMessage(message, ip, networkManager.udpPort);
        }

        private void DispatchUdpMessages()
        {
            KeyValuePair<string, string> message;
            // Empties the whole queue each frame, so every message received since the last frame
            // is delivered now.
            while (udpMessages.TryDequeue(out message))
            {
                if (OnUdpMessageReceived != null)
                {
                    OnUdpMessageReceived(message.Key, message.Value);
                }
            }
        }

        #endregion

        private void Update()
        {
            if (!IsServiceReady)
            {
                return;
            }

            DispatchUdpMessages();
            // Pruning happens only on a station listening as a discovery client.
            if (discovery.running && discovery.isClient)
            {
                RemoveLostSessions();
            }
        }

        private void OnDestroy()
        {
            // The UDP client is null when GlobalInitialization never ran.
            if (udpClient != null)
            {
                udpClient.Close();
            }
        }
    }
}
