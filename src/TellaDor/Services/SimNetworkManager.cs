using System;
using UnityEngine.Networking;

namespace TellaDor.Services
{
    /// <summary>
    /// The stations' UNET manager, kept as the "NetworkManager" resource: its address and port are
    /// where a client connects and what a host announces, its spawnable prefabs are what clients can
    /// create. It hands the manager's callbacks on to the network service as events.
    /// </summary>
    public class SimNetworkManager : NetworkManager
    {
        /// <summary>
        /// Port of the raw UDP messages between stations.
        /// </summary>
        public int udpPort = 7778;

        public event Action HostStarted;
        public event Action HostStopped;
        public event ConnectionAction ServerReady;
        public event ConnectionAction ClientConnected;
        public event ConnectionAction ClientDisconnected;

        public override void OnStartHost()
        {
            base.OnStartHost();
            if (HostStarted != null)
            {
                HostStarted();
            }
        }

        public override void OnStopHost()
        {
            base.OnStopHost();
            if (HostStopped != null)
            {
                HostStopped();
            }
        }

        public override void OnServerReady(NetworkConnection conn)
        {
            base.OnServerReady(conn);
            if (ServerReady != null)
            {
                ServerReady(conn);
            }
        }

        public override void OnClientConnect(NetworkConnection conn)
        {
            if (ClientConnected != null)
            {
                ClientConnected(conn);
            }
            base.OnClientConnect(conn);
        }

        public override void OnClientDisconnect(NetworkConnection conn)
        {
            if (ClientDisconnected != null)
            {
                ClientDisconnected(conn);
            }
            base.OnClientDisconnect(conn);
        }
    }
}
