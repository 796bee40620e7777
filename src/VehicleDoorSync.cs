/*
 * Stops door animations on remote copies of a vehicle. On every NetUpdate, the client sends a
 * command to the server, or calls it directly when acting as host. The server then broadcasts an
 * RPC, and each client without authority disables its door animators. Setup stores the
 * DoorsHandler and registers each child whose name partly matches "Door_0" as a networked child.
 * The static constructor links each message hash to its invoke handler.
 */
using UnityEngine;
using UnityEngine.Networking;

public class VehicleDoorSync : NetAuthorityBehaviour {

    public DoorsHandler descriptor;

    /// <summary>
    /// These ids are set in the static constructor, and they tag outgoing messages so the receiver
    /// can look up the matching delegate.
    /// </summary>
    private static int kCmdCmdBroadcastSwitchOff;
    private static int kRpcRpcSwitchOff;

    protected override void     NetUpdate() {

        // This runs on every network update, so the command and the RPC that follows are sent
        // again and again.
        CallCmdBroadcastSwitchOff();
    }

    [Command(channel = 2)]
    void CmdBroadcastSwitchOff() {
            
        CallRpcSwitchOff();
    }
        
    [ClientRpc(channel = 2)]
    void RpcSwitchOff() {

        // The client with authority keeps its animators running, and every other client turns
        // theirs off.
        if(hasAuthority) return;

        foreach(var item in descriptor.doorsDescritors) {

            item.animator.enabled = false;
        }
    }

    protected override bool     ShouldAddBehaviour()                { return ObjectUtil.IsNotNull(GetComponent<DoorsHandler>());    }
    protected override void     AddBehaviourToGameObject() {

        DoorsHandler descriptor = GetComponent<DoorsHandler>()  ;
        this.descriptor = descriptor;
         
        foreach(var item in descriptor.doorsDescritors) {

            foreach(var child in item.animator.transform.FindAllChildsByPartialName("Door_0")) {

            NetGameObjectUtils.AddNetChild(gameObject,child.gameObject,true);
            }
        }
    }

    protected override void     DefaultConfiguration() { 
        
        sendRate = 1; 
    }

    /** Ojo cuidado, este código está modificado manualmente **/
    private void UNetVersion() {}

    /// <summary>
    /// This runs where the command message arrives, and it refuses to act unless a server is
    /// active.
    /// </summary>
    protected static void InvokeCmdCmdBroadcastSwitchOff(NetworkBehaviour obj, NetworkReader reader) {

        if(!NetworkServer.active) {

            Debug.LogError("Command CmdBroadcastSwitchOff called on client.");
            return;
        }

        ((VehicleDoorSync)obj).CmdBroadcastSwitchOff();
    }

    public void CallCmdBroadcastSwitchOff() {

        if(!NetworkClient.active) {

            Debug.LogError("Command function CmdBroadcastSwitchOff called on server.");
            return;
        }

        // A host is already the server, so it calls the command directly with no network round
        // trip.
        if(isServer) {

            CmdBroadcastSwitchOff();
            return;
        }

        // The message is a zero short, then the message type, then the packed command hash, then
        // this object's netId. It goes out on channel 2, matching the Command attribute.
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Command);
        writer.WritePackedUInt32((uint)kCmdCmdBroadcastSwitchOff);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        SendCommandInternal(writer, 2, "CmdBroadcastSwitchOff");
    }

    protected static void InvokeRpcRpcSwitchOff(NetworkBehaviour obj, NetworkReader reader) {

        if(!NetworkClient.active) {

            Debug.LogError("RPC RpcSwitchOff called on server.");
            return;
        }

        ((VehicleDoorSync)obj).RpcSwitchOff();
    }

    /// <summary>
    /// This is called only from CmdBroadcastSwitchOff, so it runs on the server.
    /// </summary>
    public void CallRpcSwitchOff() {

        if(!NetworkServer.active) {

            Debug.LogError("RPC Function RpcSwitchOff called on client.");
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcSwitchOff);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(writer, 2, "RpcSwitchOff");
    }

    /// <summary>
    /// Each Call method writes the same hash that is registered here. If the two differ, incoming
    /// messages reach no handler.
    /// </summary>
    static VehicleDoorSync() {

        kCmdCmdBroadcastSwitchOff = 1078908303;
        RegisterCommandDelegate(typeof(VehicleDoorSync), kCmdCmdBroadcastSwitchOff, new CmdDelegate(InvokeCmdCmdBroadcastSwitchOff));

        kRpcRpcSwitchOff = -773321936;
        RegisterRpcDelegate(typeof(VehicleDoorSync), kRpcRpcSwitchOff, new CmdDelegate(InvokeRpcRpcSwitchOff));

        NetworkCRC.RegisterBehaviour("VehicleDoorSync", 0);
    }

    public override bool OnSerialize  (NetworkWriter writer, bool forceAll) {

        bool flag = false;
        bool flag1 = base.OnSerialize(writer, forceAll);

        return flag | flag1;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState) {

        base.OnDeserialize (reader, initialState);
    }
}
