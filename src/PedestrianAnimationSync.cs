/*
 * Mirrors a pedestrian's animator floats. On each network tick, NetUpdate reads Speed and
 * Direction and sends them as a command. The server rebroadcasts them as an RPC, and every copy
 * without authority writes them into its own animator. NetStart turns off the local controller on
 * those copies, so only the received values drive their walk. A host runs the command directly,
 * and the static constructor registers both handlers under fixed ids.
 */
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Mirrors a pedestrian's walk (the Speed and Direction animator floats its controller sets) from
/// the authority to the other clients. The remote calls are hand-woven.
/// </summary>
public class PedestrianAnimationSync : NetAuthorityBehaviour
{
    /// <summary>
    /// StringToHash always gives the same id for the same name, so a float sent under this id lands
    /// on the same parameter on every machine.
    /// </summary>
    private static readonly int SpeedId = Animator.StringToHash("Speed");
    private static readonly int DirectionId = Animator.StringToHash("Direction");

    private static int kCmdCmdBroadcastSetAnimator;
    private static int kRpcRpcSetAnimator;

    public Animator animator;

    /// <summary>
    /// The copies without authority walk as the authority sends, not by their own controller.
    /// </summary>
    protected override void NetStart()
    {
        if (!hasAuthority)
        {
            // If the controller stayed enabled on a copy, it would keep setting Speed and
            // Direction itself and overwrite the values received by RPC.
            GetComponent<PedestrianController>().enabled = false;
        }
    }

    protected override void NetUpdate()
    {
        // The current floats are read from the animator, whichever code set them, and sent on
        // every tick whether or not they changed.
        CallCmdBroadcastSetAnimator(animator.GetFloat(SpeedId), animator.GetFloat(DirectionId));
    }

    [Command(channel = NetChannel.TrafficChannel)]
    private void CmdBroadcastSetAnimator(float speed, float direction)
    {
        CallRpcSetAnimator(speed, direction);
    }

    [ClientRpc(channel = NetChannel.TrafficChannel)]
    private void RpcSetAnimator(float speed, float direction)
    {
        if (hasAuthority)
        {
            // The authority receives its own broadcast too, and skipping it leaves its
            // controller-driven values untouched.
            return;
        }
        animator.SetFloat(SpeedId, speed);
        animator.SetFloat(DirectionId, direction);
    }

    protected override bool ShouldAddBehaviour()
    {
        // Both components are required: NetStart disables the controller, and the animator is the
        // one NetUpdate reads and the RPC writes.
        return ObjectUtil.IsNotNull(GetComponent<PedestrianController>()) && ObjectUtil.IsNotNull(GetComponent<Animator>());
    }

    protected override void AddBehaviourToGameObject()
    {
        // The Animator is cached here so NetUpdate and the RPC don't look it up on every call.
        animator = GetComponent<Animator>();
    }

    protected override void DefaultConfiguration()
    {
        // This rate is the same as the track sync's and higher than the sand cargo's 1.
        sendRate = 6;
    }

    #region Remote calls

    public void CallCmdBroadcastSetAnimator(float speed, float direction)
    {
        // A host runs the command itself.
        if (isServer)
        {
            CmdBroadcastSetAnimator(speed, direction);
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Command);
        writer.WritePackedUInt32((uint)kCmdCmdBroadcastSetAnimator);
        writer.Write(netId);
        writer.Write(speed);
        // Speed is written before direction to match the order of the two ReadSingle calls in the
        // registered handler.
        writer.Write(direction);
        // Both messages use the traffic channel named in the Command and ClientRpc attributes
        // above.
        SendCommandInternal(writer, NetChannel.TrafficChannel, "CmdBroadcastSetAnimator");
    }

    public void CallRpcSetAnimator(float speed, float direction)
    {
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcSetAnimator);
        writer.Write(netId);
        writer.Write(speed);
        writer.Write(direction);
        SendRPCInternal(writer, NetChannel.TrafficChannel, "RpcSetAnimator");
    }

    /// <summary>
    /// Registers the handlers once per type, before any instance is used, so messages arriving for
    /// any pedestrian can be dispatched.
    /// </summary>
    static PedestrianAnimationSync()
    {
        // The same numbers on every machine: commands and RPCs are dispatched by them.
        kCmdCmdBroadcastSetAnimator = 1194537912;
        RegisterCommandDelegate(typeof(PedestrianAnimationSync), kCmdCmdBroadcastSetAnimator,
            (obj, reader) => ((PedestrianAnimationSync)obj).CmdBroadcastSetAnimator(reader.ReadSingle(), reader.ReadSingle()));

        kRpcRpcSetAnimator = -1760532278;
        RegisterRpcDelegate(typeof(PedestrianAnimationSync), kRpcRpcSetAnimator,
            (obj, reader) => ((PedestrianAnimationSync)obj).RpcSetAnimator(reader.ReadSingle(), reader.ReadSingle()));
    }

    #endregion
}
