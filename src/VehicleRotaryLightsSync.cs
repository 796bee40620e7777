/*
 * Keeps the rotating beacon's spin matching on every copy by sending one bool, the animator's
 * Rotate parameter. The authority's NetUpdate reads the bool and sends it as a command. The server
 * relays it as an RPC, and clients without authority write it back into their own animator. The
 * messages follow the same hand-built pattern and static delegate registration as the lights sync,
 * with the bool as the whole payload.
 */
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Mirrors whether the rotating beacons of a vehicle model spin (the model animator's "Rotate"
/// bool) from the authority to the other clients. The remote calls are hand-woven.
/// </summary>
public class VehicleRotaryLightsSync : NetAuthorityBehaviour
{
    private const string AnimationBoolName = "Rotate";

    private static int kCmdCmdBroadcastRotate;
    private static int kRpcRpcSetRotate;

    public Animator animator;

    protected override void NetUpdate()
    {
        // The current value is sent each time, changed or not, so a client that missed a message
        // catches up on the next one.
        CallCmdBroadcastRotate(animator.GetBool(AnimationBoolName));
    }

    [Command(channel = 2)]
    private void CmdBroadcastRotate(bool rotate)
    {
        CallRpcSetRotate(rotate);
    }

    [ClientRpc(channel = 2)]
    private void RpcSetRotate(bool rotate)
    {
        // The authority drives its own animator, so it ignores the value that comes back to it.
        if (hasAuthority)
        {
            return;
        }
        animator.SetBool(AnimationBoolName, rotate);
    }

    protected override bool ShouldAddBehaviour()
    {
        // Requires both a rotating-light descriptor on the object and an animator below it. The
        // animator stored is the first one that GetComponentInChildren finds.
        return ObjectUtil.IsNotNull(GetComponent<SelectionRotatingLightContainerDescriptor>()) &&
               ObjectUtil.IsNotNull(GetComponentInChildren<Animator>());
    }

    protected override void AddBehaviourToGameObject()
    {
        animator = GetComponentInChildren<Animator>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }

    #region Remote calls

    public void CallCmdBroadcastRotate(bool rotate)
    {
        // A host runs the command itself.
        if (isServer)
        {
            CmdBroadcastRotate(rotate);
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Command);
        writer.WritePackedUInt32((uint)kCmdCmdBroadcastRotate);
        writer.Write(netId);
        // The bool is written after netId, and the registered delegate reads it back with
        // ReadBoolean, so both sides must keep this order.
        writer.Write(rotate);
        SendCommandInternal(writer, 2, "CmdBroadcastRotate");
    }

    public void CallRpcSetRotate(bool rotate)
    {
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcSetRotate);
        writer.Write(netId);
        writer.Write(rotate);
        SendRPCInternal(writer, 2, "RpcSetRotate");
    }

    static VehicleRotaryLightsSync()
    {
        // The same numbers on every machine: commands and RPCs are dispatched by them.
        kCmdCmdBroadcastRotate = -1287563421;
        RegisterCommandDelegate(typeof(VehicleRotaryLightsSync), kCmdCmdBroadcastRotate,
            (obj, reader) => ((VehicleRotaryLightsSync)obj).CmdBroadcastRotate(reader.ReadBoolean()));

        kRpcRpcSetRotate = 1960225143;
        RegisterRpcDelegate(typeof(VehicleRotaryLightsSync), kRpcRpcSetRotate,
            (obj, reader) => ((VehicleRotaryLightsSync)obj).RpcSetRotate(reader.ReadBoolean()));
    }

    #endregion
}
