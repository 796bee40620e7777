using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Mirrors the layer the object is drawn on (which cameras show it) from the authority to the
/// other clients; the copies put the object and its children on it.
/// </summary>
public class GraphicLayerNetBehaviour : NetAuthorityBehaviour
{
    protected override void NetUpdate()
    {
        CallCmdBroadcastLayer(gameObject.layer);
    }

    [Command(channel = 5)]
    private void CmdBroadcastLayer(int layer)
    {
        CallRpcSetLayer(layer);
    }

    [ClientRpc(channel = 5)]
    private void RpcSetLayer(int layer)
    {
        if (hasAuthority || gameObject.layer == layer)
        {
            return;
        }

        foreach (Transform t in GetComponentsInChildren<Transform>(true))
        {
            t.gameObject.layer = layer;
        }
    }

    /// <summary>
    /// Objects that are drawn.
    /// </summary>
    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponentInChildren<Renderer>(true));
    }

    protected override void AddBehaviourToGameObject()
    {
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }

    #region Remote calls

    private static int kCmdCmdBroadcastLayer;
    private static int kRpcRpcSetLayer;

    public void CallCmdBroadcastLayer(int layer)
    {
        // A host runs the command itself.
        if (isServer)
        {
            CmdBroadcastLayer(layer);
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Command);
        writer.WritePackedUInt32((uint)kCmdCmdBroadcastLayer);
        writer.Write(netId);
        writer.Write(layer);
        SendCommandInternal(writer, 5, "CmdBroadcastLayer");
    }

    public void CallRpcSetLayer(int layer)
    {
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcSetLayer);
        writer.Write(netId);
        writer.Write(layer);
        SendRPCInternal(writer, 5, "RpcSetLayer");
    }

    static GraphicLayerNetBehaviour()
    {
        // The same numbers on every machine: commands and RPCs are dispatched by them.
        kCmdCmdBroadcastLayer = -1902557031;
        RegisterCommandDelegate(typeof(GraphicLayerNetBehaviour), kCmdCmdBroadcastLayer,
            (obj, reader) => ((GraphicLayerNetBehaviour)obj).CmdBroadcastLayer(reader.ReadInt32()));

        kRpcRpcSetLayer = 795273114;
        RegisterRpcDelegate(typeof(GraphicLayerNetBehaviour), kRpcRpcSetLayer,
            (obj, reader) => ((GraphicLayerNetBehaviour)obj).RpcSetLayer(reader.ReadInt32()));
    }

    #endregion
}
