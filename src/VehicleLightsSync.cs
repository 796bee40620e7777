/*
 * Keeps a networked vehicle's lamps matching on every copy. On the copy with authority, NetUpdate
 * reads each kind of lamp from the VehicleLightsDescriptor into a SyncLights of on/off flags and
 * sends it as a command. The server relays it to all clients as an RPC, and every client without
 * authority switches its lamps to match the flags. Commands and RPCs travel as hand-built network
 * messages and are dispatched through delegates registered in the static constructor.
 */
using System.Linq;
using Unity;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Sends which lamps of the lights descriptor are on, kind by kind, from the copy with authority;
/// the other copies switch their lamps to match. The remote calls are hand-woven; the light state
/// is written and read by GeneratedNetworkCode.
/// </summary>
public class VehicleLightsSync : NetAuthorityBehaviour
{
    /// <summary>
    /// One flag per lamp of each kind, in the descriptor's order.
    /// </summary>
    public struct SyncLights
    {
        public NetworkInstanceId instanceId;
        public bool[] PositionLights;
        public bool[] BeamLights;
        public bool[] FullBeamLights;
        public bool[] RearFogLights;
        public bool[] FrontFogLights;
        public bool[] LeftBlinkerLights;
        public bool[] RightBlinkerLights;
        public bool[] RearGearLights;
        public bool[] BrakeLights;
        public bool[] RearEmergencyLights;
        public bool[] RotatingLights;
    }

    /// <summary>
    /// These ids name the command and the RPC inside the messages. They are set and registered
    /// once, in the static constructor.
    /// </summary>
    private static int kCmdCmdBroadcastLights;
    private static int kRpcRpcSetLights;

    public VehicleLightsDescriptor descriptor;

    protected override void NetUpdate()
    {
        // A full snapshot is sent each time, not only the changes, so a client that missed a
        // message catches up on the next one.
        CallCmdBroadcastLights(new SyncLights
        {
            instanceId = netId,
            PositionLights = Status(descriptor.PositionLights),
            BeamLights = Status(descriptor.BeamLights),
            FullBeamLights = Status(descriptor.FullBeamLights),
            RearFogLights = Status(descriptor.RearFogLights),
            FrontFogLights = Status(descriptor.FrontFogLights),
            LeftBlinkerLights = Status(descriptor.LeftBlinkerLights),
            RightBlinkerLights = Status(descriptor.RightBlinkerLights),
            RearGearLights = Status(descriptor.RearGearLights),
            BrakeLights = Status(descriptor.BrakeLights),
            RearEmergencyLights = Status(descriptor.RearEmergencyLights),
            RotatingLights = Status(descriptor.RotatingLights)
        });
    }

    [Command(channel = NetChannel.VehicleChannel)]
    private void CmdBroadcastLights(SyncLights lights)
    {
        // Runs on the server and passes the same flags on unchanged, so every client, the sender
        // included, receives them.
        CallRpcSetLights(lights);
    }

    [ClientRpc(channel = NetChannel.VehicleChannel)]
    private void RpcSetLights(SyncLights lights)
    {
        // The sender already shows its own lamps.
        if (hasAuthority)
        {
            return;
        }

        Show(descriptor.PositionLights, lights.PositionLights);
        Show(descriptor.BeamLights, lights.BeamLights);
        Show(descriptor.FullBeamLights, lights.FullBeamLights);
        Show(descriptor.RearFogLights, lights.RearFogLights);
        Show(descriptor.FrontFogLights, lights.FrontFogLights);
        Show(descriptor.LeftBlinkerLights, lights.LeftBlinkerLights);
        Show(descriptor.RightBlinkerLights, lights.RightBlinkerLights);
        Show(descriptor.RearGearLights, lights.RearGearLights);
        Show(descriptor.BrakeLights, lights.BrakeLights);
        Show(descriptor.RearEmergencyLights, lights.RearEmergencyLights);
        Show(descriptor.RotatingLights, lights.RotatingLights);
    }

    private static bool[] Status(Light[] lights)
    {
        // A missing array gives no flags, and a missing lamp reads as off. For example, lamps [on,
        // null, off] give [true, false, false].
        return ObjectUtil.IsNull(lights) ? new bool[0] : lights.Select(l => l != null && l.enabled).ToArray();
    }

    /// <summary>
    /// Lamps past the end of the flags received keep their state.
    /// </summary>
    private static void Show(Light[] lights, bool[] on)
    {
        // The loop runs to the shorter of the two lengths, so extra flags are ignored. If this
        // copy has no lamp array of that kind, the flags go unused.
        for (int i = 0; ObjectUtil.IsNotNull(lights) && i < lights.Length && i < on.Length; i++)
        {
            // A null lamp is skipped, matching the false flag that Status sends for it.
            if (lights[i] != null)
            {
                lights[i].enabled = on[i];
            }
        }
    }

    protected override bool ShouldAddBehaviour()
    {
        // The behaviour applies only to objects that carry a VehicleLightsDescriptor.
        // AddBehaviourToGameObject then stores that descriptor, which both sending and receiving
        // use.
        return ObjectUtil.IsNotNull(GetComponent<VehicleLightsDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        descriptor = GetComponent<VehicleLightsDescriptor>();
    }

    protected override void DefaultConfiguration()
    {
        // Enough to show the blinkers' half-second steps.
        sendRate = 10;
    }

    #region Remote calls

    public void CallCmdBroadcastLights(SyncLights lights)
    {
        // A host runs the command itself.
        if (isServer)
        {
            CmdBroadcastLights(lights);
            return;
        }

        // The message carries, in order: a short zero, the command message type, the command id,
        // this object's netId and the flags. The delegate registered in the static constructor
        // reads the flags back with the matching GeneratedNetworkCode reader.
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Command);
        writer.WritePackedUInt32((uint)kCmdCmdBroadcastLights);
        writer.Write(netId);
        GeneratedNetworkCode._WriteSyncLights_VehicleLightsSync(writer, lights);
        SendCommandInternal(writer, NetChannel.VehicleChannel, "CmdBroadcastLights");
    }

    public void CallRpcSetLights(SyncLights lights)
    {
        // Uses the same layout as the command, with the RPC message type and id. It is sent on the
        // same channel that the ClientRpc attribute names.
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcSetLights);
        writer.Write(netId);
        GeneratedNetworkCode._WriteSyncLights_VehicleLightsSync(writer, lights);
        SendRPCInternal(writer, NetChannel.VehicleChannel, "RpcSetLights");
    }

    static VehicleLightsSync()
    {
        // The same numbers on every machine: commands and RPCs are dispatched by them.
        kCmdCmdBroadcastLights = 1871504667;
        // Each delegate casts the receiving object back to this class and calls the private
        // method. This is how an incoming message reaches CmdBroadcastLights or RpcSetLights.
        RegisterCommandDelegate(typeof(VehicleLightsSync), kCmdCmdBroadcastLights,
            (obj, reader) => ((VehicleLightsSync)obj).CmdBroadcastLights(GeneratedNetworkCode._ReadSyncLights_VehicleLightsSync(reader)));

        kRpcRpcSetLights = -253831771;
        RegisterRpcDelegate(typeof(VehicleLightsSync), kRpcRpcSetLights,
            (obj, reader) => ((VehicleLightsSync)obj).RpcSetLights(GeneratedNetworkCode._ReadSyncLights_VehicleLightsSync(reader)));
    }

    #endregion
}
