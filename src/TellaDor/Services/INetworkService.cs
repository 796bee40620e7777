using UnityEngine.Networking;
using System;
using System.Collections.Generic;

namespace TellaDor.Services
{
    /// <summary>
    /// The role this machine takes in a networked session. NONE means networking is not running.
    /// </summary>
    public enum NETWORK_MODE
    {
        NONE,
        HOST,
        CLIENT
    }

    /// <summary>
    /// Passes both the session that just arrived and the full table of sessions.
    /// </summary>
    public delegate void SimulatorSessionReceived(SimulatorNetSession lastSession, Dictionary<string, SimulatorNetSession> allSessions);
    /// <summary>
    /// Identifies the removed session by its address.
    /// </summary>
    public delegate void SimulatorSessionDeleted(string address);

    /// <summary>
    /// Network handler used for physics messages.
    /// </summary>
    public delegate void NetPhysicsAction(NetworkMessage message);

    /// <summary>
    /// Global UNET service covering host and client roles, LAN discovery of sessions, spawning and
    /// raw UDP messages.
    /// </summary>
    public interface INetworkService : IGlobalService
    {
        /// <summary>
        /// Get the active network mode
        /// </summary>
        NETWORK_MODE NetworkMode
        {
            get;
        }

        /// <summary>
        /// Returns this machine internal unet client
        /// </summary>
        NetworkClient Client
        {
            get;
        }

        /// <summary>
        /// this machine unet connection object for the client
        /// </summary>
        NetworkConnection Connection
        {
            get;
            set;
        }

        /// <summary>
        /// flag indicating if the client machine is ready for playing
        /// </summary>
        bool IsClientReady
        {
            get;
            set;
        }
        /// <summary>
        /// Known simulation sessions, the same table that OnSimulationSessionReceived passes along.
        /// </summary>
        Dictionary<string, SimulatorNetSession> Sessions
        {
            get;
        }
        /// <summary>
        /// occurs when a new Simulation session arrives by broadcast
        /// </summary>
        event SimulatorSessionReceived OnSimulationSessionReceived;
        /// <summary>
        /// Raised when a discovered session is removed.
        /// </summary>
        event SimulatorSessionDeleted OnSimulationSessionDeleted;

        /// <summary>
        /// The overload without arguments leaves the mode choice to the implementation.
        /// </summary>
        void StartNetwork();
        void StartNetwork(NETWORK_MODE mode);
        void StopNetwork();

        /// <summary>
        /// Start the broadcast udp discovery for Simulation
        /// </summary>
        void StartDiscovery(string discoveryName, string discoveryStatus, string serialNumber);

        /// <summary>
        /// Stop the broadcast udp discovery for Simulation
        /// </summary>
        void StopDiscovery();


        /// <summary>
        /// Is the service connected
        /// </summary>
        bool IsConnected();
        /// <summary>
        /// IsClient and IsHost reflect NetworkMode.
        /// </summary>
        bool IsClient();
        bool IsHost();

        /// <summary>
        /// Spawns the scene's networked objects.
        /// </summary>
        void SpawnSceneObjects();
        /// <summary>
        /// Marks this client as ready to play, which IsClientReady reports.
        /// </summary>
        void SetClientReady();

        /// <summary>
        /// Registers a prefab so it can be spawned over the network; it is later looked up by its
        /// asset id.
        /// </summary>
        bool RegisterSpawnableObject(UnityEngine.GameObject go);
        /// <summary>
        /// Looks up an object previously passed to RegisterSpawnableObject.
        /// </summary>
        UnityEngine.GameObject GetRegisteredGameObject(NetworkHash128 id);


        /// <summary>
        /// Start and stop networking events
        /// </summary>
        event Action OnHostStarted;
        event Action OnHostStopped;

        /// <summary>
        /// Network clients added or removed (server only)
        /// </summary>
        event ConnectionAction OnServerAddedPlayer;

        /// <summary>
        /// Network connect or disconnect events
        /// </summary>
        event ConnectionAction OnClientConnected;
        /// <summary>
        /// Raised when a connection ends, on the same ConnectionAction signature as
        /// OnClientConnected.
        /// </summary>
        event ConnectionAction OnClientDisconnected;

        /// <summary>
        /// Adds a session by hand rather than waiting for discovery.
        /// </summary>
        void AddSimulationSession(SimulatorNetSession netSession);

        /// <summary>
        /// Host and port are both passed as strings.
        /// </summary>
        void SetSimulationAddress(string host, string port);

        void SetSimulationScene(string scene);


        /// <summary>
        /// Raised for a received UDP message, with two string arguments.
        /// </summary>
        event Action<string, string> OnUdpMessageReceived;
        void SendUdpMessage(string message, string ip);
    }
}
