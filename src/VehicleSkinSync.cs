/*
 * Replicates a vehicle's selected skin id from the authority to the other clients. NetUpdate sends
 * the current id through CallCmdBroadcastSkin, the server relays it through CallRpcSetSkin, and
 * receivers apply it with SetSkinById. The static constructor registers handlers that turn
 * incoming command and RPC numbers back into these method calls.
 */
using UnityEngine;
using UnityEngine.Networking;

public class VehicleSkinSync : NetAuthorityBehaviour 
{
    public VehicleMeshDescriptor descriptor;
    /// <summary>
    /// Last id applied on this client, so the repeated sends from NetUpdate do not reapply the same
    /// skin.
    /// </summary>
    private VehicleMeshDescriptor.Skin.Id currentSkinId;

    protected override void NetUpdate()
    {
        // Nothing is sent while the descriptor has no current skin.
        if(ObjectUtil.IsNotNull(descriptor.CurrentSkin))
        {
            CallCmdBroadcastSkin(descriptor.CurrentSkin.id);
        }
    }

    [Command(channel = 2)]
    void CmdBroadcastSkin(VehicleMeshDescriptor.Skin.Id skinId)
    {
        CallRpcSetSkin(skinId);
    }

    [ClientRpc(channel = 2)]
    void RpcSetSkin(VehicleMeshDescriptor.Skin.Id skinId)
    {
        if(hasAuthority || currentSkinId == skinId)
        {
            return;
        }

        descriptor.SetSkinById(skinId);
        currentSkinId = skinId;
    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<VehicleMeshDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        descriptor = GetComponent<VehicleMeshDescriptor>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }

    #region Remote calls

    private static int kCmdCmdBroadcastSkin;
    private static int kRpcRpcSetSkin;

    public void CallCmdBroadcastSkin(VehicleMeshDescriptor.Skin.Id skinId)
    {
        // A host runs the command itself.
        if (isServer)
        {
            CmdBroadcastSkin(skinId);
            return;
        }

        // The receiving delegate reads the skin back with ReadInt32, so it is written as an int
        // after the message type, the command number and netId.
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Command);
        writer.WritePackedUInt32((uint)kCmdCmdBroadcastSkin);
        writer.Write(netId);
        writer.Write((int)skinId);
        SendCommandInternal(writer, 2, "CmdBroadcastSkin");
    }

    /// <summary>
    /// The server always sends this over the network, with the same layout as the command.
    /// </summary>
    public void CallRpcSetSkin(VehicleMeshDescriptor.Skin.Id skinId)
    {
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcSetSkin);
        writer.Write(netId);
        writer.Write((int)skinId);
        SendRPCInternal(writer, 2, "RpcSetSkin");
    }

    static VehicleSkinSync()
    {
        // The same numbers on every machine: commands and RPCs are dispatched by them.
        kCmdCmdBroadcastSkin = -402384917;
        // The handler casts the target back to this class and reads one int as the skin id,
        // matching the write order in the Call methods.
        RegisterCommandDelegate(typeof(VehicleSkinSync), kCmdCmdBroadcastSkin,
            (obj, reader) => ((VehicleSkinSync)obj).CmdBroadcastSkin((VehicleMeshDescriptor.Skin.Id)reader.ReadInt32()));

        kRpcRpcSetSkin = 1683106720;
        RegisterRpcDelegate(typeof(VehicleSkinSync), kRpcRpcSetSkin,
            (obj, reader) => ((VehicleSkinSync)obj).RpcSetSkin((VehicleMeshDescriptor.Skin.Id)reader.ReadInt32()));
    }

    #endregion
}
