// Stand-in for UNet's UnityEngine.Networking.NetworkBehaviour: the base of networked scripts. Reports the
// object's network state (isServer, isClient, hasAuthority, netId) from its NetworkIdentity, and carries
// the hand-woven remote calls: a Command (client -> server) or ClientRpc (server -> every ready client) is
// a message [size][MsgType.Command|Rpc][packed call hash][netId][arguments] whose hash was registered with
// RegisterCommandDelegate / RegisterRpcDelegate; the receiver runs that delegate on its copy of the object.
// State serialisation (OnSerialize/OnDeserialize) is the overridable base only: nothing is synced by itself.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    [RequireComponent(typeof(NetworkIdentity))]
    public class NetworkBehaviour : MonoBehaviour
    {
        public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);

        private struct Invoker
        {
            public Type Class;
            public CmdDelegate Func;
        }

        private static readonly Dictionary<int, Invoker> s_Commands = new Dictionary<int, Invoker>();
        private static readonly Dictionary<int, Invoker> s_Rpcs = new Dictionary<int, Invoker>();

        private NetworkIdentity Identity
        {
            get
            {
                NetworkIdentity identity = GetComponent<NetworkIdentity>();
                return identity == null ? null : identity;
            }
        }

        public bool isServer => Identity?.isServer ?? false;

        public bool isClient => Identity?.isClient ?? false;

        public bool hasAuthority => Identity?.hasAuthority ?? false;

        public NetworkInstanceId netId => Identity?.netId ?? NetworkInstanceId.Zero;

        public NetworkConnection connectionToServer => Identity?.connectionToServer;

        protected static void RegisterCommandDelegate(Type invokeClass, int cmdHash, CmdDelegate func) =>
            Register(s_Commands, invokeClass, cmdHash, func);

        protected static void RegisterRpcDelegate(Type invokeClass, int cmdHash, CmdDelegate func) =>
            Register(s_Rpcs, invokeClass, cmdHash, func);

        private static void Register(Dictionary<int, Invoker> table, Type invokeClass, int hash, CmdDelegate func)
        {
            lock (table) table[hash] = new Invoker { Class = invokeClass, Func = func };
        }

        /// <summary>Sends a written command (see the header above) to the server.</summary>
        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName)
        {
            NetworkConnection conn = ClientScene.readyConnection ?? connectionToServer;
            if (conn == null || !conn.m_Connected)
            {
                Debug.LogError("Send command attempted with no client running [client=" + conn + "].");
                return;
            }
            if (!isServer && !hasAuthority) Debug.LogWarning("Trying to send command for object without authority: " + cmdName);
            writer.FinishMessage();
            conn.SendWriter(writer, channelId);
        }

        /// <summary>Sends a written RPC (see the header above) to every ready client.</summary>
        protected void SendRPCInternal(NetworkWriter writer, int channelId, string rpcName)
        {
            if (!isServer)
            {
                Debug.LogWarning("ClientRpc call on un-spawned object: " + rpcName);
                return;
            }
            writer.FinishMessage();
            NetworkServer.SendWriterToReady(writer, channelId);
        }

        /// <summary>Writes this behaviour's state; returns whether anything was written. The base writes nothing.</summary>
        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) => false;

        public virtual void OnDeserialize(NetworkReader reader, bool initialState)
        {
        }

        internal static void HandleCommand(NetworkMessage msg) => Invoke(s_Commands, msg, NetworkServer.FindIdentity, "Command");

        internal static void HandleRpc(NetworkMessage msg) =>
            Invoke(s_Rpcs, msg, id => ClientScene.objects.TryGetValue(id, out NetworkIdentity identity) && identity != null ? identity : null, "RPC");

        private static void Invoke(Dictionary<int, Invoker> table, NetworkMessage msg, Func<NetworkInstanceId, NetworkIdentity> find, string kind)
        {
            int hash = (int)msg.reader.ReadPackedUInt32();
            NetworkInstanceId netId = msg.reader.ReadNetworkId();
            Invoker invoker;
            lock (table)
            {
                if (!table.TryGetValue(hash, out invoker))
                {
                    Debug.LogError("Found no receiver for incoming " + kind + " [" + hash + "] on " + netId);
                    return;
                }
            }
            NetworkIdentity identity = find(netId);
            if (identity == null)
            {
                Debug.LogWarning(kind + " [" + hash + "] for a missing object, netId=" + netId);
                return;
            }
            foreach (NetworkBehaviour behaviour in identity.GetComponents<NetworkBehaviour>())
            {
                if (!invoker.Class.IsInstanceOfType(behaviour)) continue;
                invoker.Func(behaviour, msg.reader);
                return;
            }
            Debug.LogError(kind + " [" + hash + "]: " + identity.name + " has no " + invoker.Class.Name);
        }
    }
}
