using System;
using System.Net;
using System.Net.Sockets;
using TellaDor.Services;
using TellaDor.Services.SimNetworkDiscovery;
using UnityEngine;

namespace Simulator.Tests
{
    /// <summary>
    /// Ports for the tests' stations instead of the network manager prefab's fixed ones, so test
    /// runs side by side on one machine do not collide: each name gets a port free when first asked
    /// for (the system's pick for port 0), kept for the whole process and the same in both load
    /// contexts of the network tests (the AppContext's data is the process's).
    /// </summary>
    internal static class TestPorts
    {
        /// <summary>The UDP port of this load context's station, and of the other one's.</summary>
        public static int Udp => Get("Udp");
        public static int OtherUdp => Get("OtherUdp");

        /// <summary>The port a host serves (and its clients connect to).</summary>
        public static int Network => Get("Network");

        private static int Discovery => Get("Discovery");

        private static int Get(string name)
        {
            string key = typeof(TestPorts).FullName + "." + name;
            if (AppContext.GetData(key) is int port)
            {
                return port;
            }
            port = name == "Network" ? FreeTcpPort() : FreeUdpPort();
            AppContext.SetData(key, port);
            return port;
        }

        /// <summary>
        /// Points the network manager prefab (as loaded since the last reset) at the test ports: its
        /// server's (the given one, else the shared one), its discovery's and the given UDP one.
        /// </summary>
        public static void SetOnNetworkManager(int udpPort, int networkPort = 0)
        {
            GameObject prefab = Resources.Load<GameObject>("NetworkManager");
            SimNetworkManager manager = prefab.GetComponent<SimNetworkManager>();
            manager.networkPort = networkPort == 0 ? Network : networkPort;
            manager.udpPort = udpPort;
            prefab.GetComponent<SimNetworkDiscovery>().broadcastPort = Discovery;
        }

        internal static int FreeTcpPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static int FreeUdpPort()
        {
            using (var client = new UdpClient(0))
            {
                return ((IPEndPoint)client.Client.LocalEndPoint).Port;
            }
        }
    }
}
