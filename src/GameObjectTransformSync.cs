using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Mirrors the object's local scale from the authority to the other clients; its position and
/// rotation are the transform syncs' (TransformSync or the network transform).
/// </summary>
public class GameObjectTransformSync : NetAuthorityBehaviour
{
    protected override void NetUpdate()
    {
        CallCmdBroadcastScale(transform.localScale);
    }

    [Command(channel = 5)]
    private void CmdBroadcastScale(Vector3 scale)
    {
        CallRpcSetScale(scale);
    }

    [ClientRpc(channel = 5)]
    private void RpcSetScale(Vector3 scale)
    {
        if (hasAuthority)
        {
            return;
        }
        transform.localScale = scale;
    }

    protected override bool ShouldAddBehaviour()
    {
        return true;
    }

    protected override void AddBehaviourToGameObject()
    {
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }

    #region Remote calls

    private static int kCmdCmdBroadcastScale;
    private static int kRpcRpcSetScale;

    public void CallCmdBroadcastScale(Vector3 scale)
    {
        // A host runs the command itself.
        if (isServer)
        {
            CmdBroadcastScale(scale);
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Command);
        writer.WritePackedUInt32((uint)kCmdCmdBroadcastScale);
        writer.Write(netId);
        writer.Write(scale);
        SendCommandInternal(writer, 5, "CmdBroadcastScale");
    }

    public void CallRpcSetScale(Vector3 scale)
    {
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcSetScale);
        writer.Write(netId);
        writer.Write(scale);
        SendRPCInternal(writer, 5, "RpcSetScale");
    }

    static GameObjectTransformSync()
    {
        // The same numbers on every machine: commands and RPCs are dispatched by them.
        kCmdCmdBroadcastScale = -2063519548;
        RegisterCommandDelegate(typeof(GameObjectTransformSync), kCmdCmdBroadcastScale,
            (obj, reader) => ((GameObjectTransformSync)obj).CmdBroadcastScale(reader.ReadVector3()));

        kRpcRpcSetScale = 441927839;
        RegisterRpcDelegate(typeof(GameObjectTransformSync), kRpcRpcSetScale,
            (obj, reader) => ((GameObjectTransformSync)obj).RpcSetScale(reader.ReadVector3()));
    }

    #endregion
}
