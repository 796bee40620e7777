using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Mirrors the bodywork colour a traffic vehicle took from its alternative colours from the
/// authority to the other clients.
/// </summary>
public class TrafficColorSync : NetAuthorityBehaviour
{
    public SMKTrafficVehicleGraphicsDescriptor descriptor;

    protected override void NetUpdate()
    {
        CallCmdBroadcastColor(descriptor.CurrentColor);
    }

    [Command(channel = 3)]
    private void CmdBroadcastColor(Color color)
    {
        CallRpcSetColor(color);
    }

    [ClientRpc(channel = 3)]
    private void RpcSetColor(Color color)
    {
        // The colour is resent every second; a copy already showing it is left alone.
        if (hasAuthority || descriptor.CurrentColor == color)
        {
            return;
        }
        descriptor.SetColor(color);
    }

    protected override bool ShouldAddBehaviour()
    {
        SMKTrafficVehicleGraphicsDescriptor graphics = GetComponent<SMKTrafficVehicleGraphicsDescriptor>();
        return ObjectUtil.IsNotNull(graphics) && graphics.AlternativeColors.Any();
    }

    protected override void AddBehaviourToGameObject()
    {
        descriptor = GetComponent<SMKTrafficVehicleGraphicsDescriptor>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }

    #region Remote calls

    private static int kCmdCmdBroadcastColor;
    private static int kRpcRpcSetColor;

    public void CallCmdBroadcastColor(Color color)
    {
        // A host runs the command itself.
        if (isServer)
        {
            CmdBroadcastColor(color);
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Command);
        writer.WritePackedUInt32((uint)kCmdCmdBroadcastColor);
        writer.Write(netId);
        writer.Write(color);
        SendCommandInternal(writer, 3, "CmdBroadcastColor");
    }

    public void CallRpcSetColor(Color color)
    {
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcSetColor);
        writer.Write(netId);
        writer.Write(color);
        SendRPCInternal(writer, 3, "RpcSetColor");
    }

    static TrafficColorSync()
    {
        // The same numbers on every machine: commands and RPCs are dispatched by them.
        kCmdCmdBroadcastColor = 2094615073;
        RegisterCommandDelegate(typeof(TrafficColorSync), kCmdCmdBroadcastColor,
            (obj, reader) => ((TrafficColorSync)obj).CmdBroadcastColor(reader.ReadColor()));

        kRpcRpcSetColor = -1427708319;
        RegisterRpcDelegate(typeof(TrafficColorSync), kRpcRpcSetColor,
            (obj, reader) => ((TrafficColorSync)obj).RpcSetColor(reader.ReadColor()));
    }

    #endregion
}
