/*
 * Mirrors the sand cargo animation. On each network tick, NetUpdate reads the current state of
 * layer 0 of the cargo animator and sends it as a command. The server rebroadcasts it as an RPC,
 * and every copy without authority jumps its own animator to that state and time. A host runs the
 * command directly, and the static constructor registers both handlers under fixed ids.
 */
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Mirrors the sand cargo a vehicle shows (the point of the cargo animator's state, which follows
/// how full the container is) from the authority to the other clients. The remote calls are
/// hand-woven.
/// </summary>
public class SandCargoAnimationSync : NetAuthorityBehaviour
{
    private static int kCmdCmdBroadcastCargo;
    private static int kRpcRpcSetCargo;

    /// <summary>
    /// The descriptor can be assigned in the inspector, and AddBehaviourToGameObject also fills it
    /// from the same object.
    /// </summary>
    [SerializeField] private SandCargoDescriptor descriptor;

    protected override void NetUpdate()
    {
        // Only layer 0 is sent: the state's short-name hash and its normalized time. In normalized
        // time, 0 is the start and 1 is one full play, so 1.25 means a quarter into the second
        // loop.
        AnimatorStateInfo state = descriptor.SandAnimator.GetCurrentAnimatorStateInfo(0);
        CallCmdBroadcastCargo(state.shortNameHash, state.normalizedTime);
    }

    [Command(channel = 5)]
    private void CmdBroadcastCargo(int state, float time)
    {
        CallRpcSetCargo(state, time);
    }

    [ClientRpc(channel = 5)]
    private void RpcSetCargo(int state, float time)
    {
        if (hasAuthority)
        {
            return;
        }
        // Play with an explicit time jumps straight to that point without blending, so each
        // received update snaps the cargo to the authority's pose.
        descriptor.SandAnimator.Play(state, 0, time);
    }

    protected override bool ShouldAddBehaviour()
    {
        SandCargoDescriptor cargo = GetComponent<SandCargoDescriptor>();
        // The animator must be present, because both NetUpdate and the RPC use it directly.
        return ObjectUtil.IsNotNull(cargo) && ObjectUtil.IsNotNull(cargo.SandAnimator);
    }

    protected override void AddBehaviourToGameObject()
    {
        descriptor = GetComponent<SandCargoDescriptor>();
    }

    protected override void DefaultConfiguration()
    {
        // This is the lowest rate of the three animation syncs; the tracks and pedestrians use 6.
        sendRate = 1;
    }

    #region Remote calls

    public void CallCmdBroadcastCargo(int state, float time)
    {
        // A host runs the command itself.
        if (isServer)
        {
            CmdBroadcastCargo(state, time);
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Command);
        writer.WritePackedUInt32((uint)kCmdCmdBroadcastCargo);
        writer.Write(netId);
        // The int is written before the float, matching the ReadInt32 then ReadSingle order in the
        // registered handlers.
        writer.Write(state);
        writer.Write(time);
        SendCommandInternal(writer, 5, "CmdBroadcastCargo");
    }

    public void CallRpcSetCargo(int state, float time)
    {
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcSetCargo);
        writer.Write(netId);
        writer.Write(state);
        writer.Write(time);
        SendRPCInternal(writer, 5, "RpcSetCargo");
    }

    /// <summary>
    /// Registers the handlers once per type, before any instance is used, so cargo messages can be
    /// dispatched to whichever instance they name.
    /// </summary>
    static SandCargoAnimationSync()
    {
        // The same numbers on every machine: commands and RPCs are dispatched by them.
        kCmdCmdBroadcastCargo = -1741625598;
        RegisterCommandDelegate(typeof(SandCargoAnimationSync), kCmdCmdBroadcastCargo,
            (obj, reader) => ((SandCargoAnimationSync)obj).CmdBroadcastCargo(reader.ReadInt32(), reader.ReadSingle()));

        kRpcRpcSetCargo = 1036824515;
        RegisterRpcDelegate(typeof(SandCargoAnimationSync), kRpcRpcSetCargo,
            (obj, reader) => ((SandCargoAnimationSync)obj).RpcSetCargo(reader.ReadInt32(), reader.ReadSingle()));
    }

    #endregion
}
