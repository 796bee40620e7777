/*
 * On each network tick, NetUpdate sends the two track speeds as a command. The server turns that
 * command into an RPC to every client, and each copy without authority writes the speeds onto its
 * descriptor's tracks. A host skips the network and runs the command directly. The static
 * constructor registers both handlers under fixed ids, so an incoming message reaches the right
 * method and its arguments are read back in the order they were written.
 */
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Mirrors how fast the left and right tracks of a machine run (their animators' speeds) from the
/// authority to the other clients. The remote calls are hand-woven.
/// </summary>
public class MachineryTrackAnimationSync : NetAuthorityBehaviour
{
    /// <summary>
    /// These are the ids under which the command and RPC handlers are registered. They are set
    /// once, in the static constructor.
    /// </summary>
    private static int kCmdCmdBroadcastTracks;
    private static int kRpcRpcSetTracks;

    public TracksDescriptor descriptor;

    protected override void NetUpdate()
    {
        // The speeds are sent on every tick, even when they haven't changed.
        CallCmdBroadcastTracks(descriptor.leftTrack.speed, descriptor.rightTrack.speed);
    }

    [Command(channel = 2)]
    private void CmdBroadcastTracks(float left, float right)
    {
        CallRpcSetTracks(left, right);
    }

    [ClientRpc(channel = 2)]
    private void RpcSetTracks(float left, float right)
    {
        // The authority also receives this RPC, and returning here keeps its own tracks from being
        // reset to the echo of values it sent.
        if (hasAuthority)
        {
            return;
        }
        descriptor.leftTrack.speed = left;
        descriptor.rightTrack.speed = right;
    }

    protected override bool ShouldAddBehaviour()
    {
        TracksDescriptor tracks = GetComponent<TracksDescriptor>();
        // The behaviour is only wanted when the object has a descriptor with both tracks, which
        // keeps the descriptor reads in NetUpdate from hitting null.
        return ObjectUtil.IsNotNull(tracks) && ObjectUtil.IsNotNull(tracks.leftTrack) && ObjectUtil.IsNotNull(tracks.rightTrack);
    }

    protected override void AddBehaviourToGameObject()
    {
        descriptor = GetComponent<TracksDescriptor>();
    }

    protected override void DefaultConfiguration()
    {
        // The track sync uses the same send rate as the pedestrian sync, and a higher one than the
        // sand cargo's 1.
        sendRate = 6;
    }

    #region Remote calls

    public void CallCmdBroadcastTracks(float left, float right)
    {
        // A host runs the command itself.
        if (isServer)
        {
            CmdBroadcastTracks(left, right);
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Command);
        writer.WritePackedUInt32((uint)kCmdCmdBroadcastTracks);
        writer.Write(netId);
        // The speeds are written left then right, which matches the two ReadSingle calls in the
        // registered handler. C# evaluates those call arguments from left to right, so the order
        // of these writes must not change.
        writer.Write(left);
        writer.Write(right);
        SendCommandInternal(writer, 2, "CmdBroadcastTracks");
    }

    public void CallRpcSetTracks(float left, float right)
    {
        // Unlike the command, the RPC has no host shortcut and always builds and sends a message.
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcSetTracks);
        writer.Write(netId);
        writer.Write(left);
        writer.Write(right);
        SendRPCInternal(writer, 2, "RpcSetTracks");
    }

    /// <summary>
    /// Registers the handlers once per type, before any instance is used, so messages arriving for
    /// any instance can be dispatched.
    /// </summary>
    static MachineryTrackAnimationSync()
    {
        // The same numbers on every machine: commands and RPCs are dispatched by them.
        kCmdCmdBroadcastTracks = 1318427063;
        RegisterCommandDelegate(typeof(MachineryTrackAnimationSync), kCmdCmdBroadcastTracks,
            (obj, reader) => ((MachineryTrackAnimationSync)obj).CmdBroadcastTracks(reader.ReadSingle(), reader.ReadSingle()));

        kRpcRpcSetTracks = -907215346;
        RegisterRpcDelegate(typeof(MachineryTrackAnimationSync), kRpcRpcSetTracks,
            (obj, reader) => ((MachineryTrackAnimationSync)obj).RpcSetTracks(reader.ReadSingle(), reader.ReadSingle()));
    }

    #endregion
}
