using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The copies without authority of an object with a rigid body are moved by the transform syncs,
/// not by physics, so their body is made kinematic; the authority sends its body's velocity, which
/// the copies keep for those that read it.
/// </summary>
public class RigidBodySync : NetAuthorityBehaviour
{
    public Rigidbody body;

    protected override void NetStart()
    {
        if (!hasAuthority)
        {
            body.isKinematic = true;
        }
    }

    protected override void NetUpdate()
    {
        CallCmdBroadcastVelocity(body.velocity);
    }

    [Command(channel = 4)]
    private void CmdBroadcastVelocity(Vector3 velocity)
    {
        CallRpcSetVelocity(velocity);
    }

    [ClientRpc(channel = 4)]
    private void RpcSetVelocity(Vector3 velocity)
    {
        if (hasAuthority)
        {
            return;
        }
        body.velocity = velocity;
    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<Rigidbody>());
    }

    protected override void AddBehaviourToGameObject()
    {
        body = GetComponent<Rigidbody>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 10;
    }

    #region Remote calls

    private static int kCmdCmdBroadcastVelocity;
    private static int kRpcRpcSetVelocity;

    public void CallCmdBroadcastVelocity(Vector3 velocity)
    {
        // A host runs the command itself.
        if (isServer)
        {
            CmdBroadcastVelocity(velocity);
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Command);
        writer.WritePackedUInt32((uint)kCmdCmdBroadcastVelocity);
        writer.Write(netId);
        writer.Write(velocity);
        SendCommandInternal(writer, 4, "CmdBroadcastVelocity");
    }

    public void CallRpcSetVelocity(Vector3 velocity)
    {
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcSetVelocity);
        writer.Write(netId);
        writer.Write(velocity);
        SendRPCInternal(writer, 4, "RpcSetVelocity");
    }

    static RigidBodySync()
    {
        // The same numbers on every machine: commands and RPCs are dispatched by them.
        kCmdCmdBroadcastVelocity = 1255873409;
        RegisterCommandDelegate(typeof(RigidBodySync), kCmdCmdBroadcastVelocity,
            (obj, reader) => ((RigidBodySync)obj).CmdBroadcastVelocity(reader.ReadVector3()));

        kRpcRpcSetVelocity = -618390752;
        RegisterRpcDelegate(typeof(RigidBodySync), kRpcRpcSetVelocity,
            (obj, reader) => ((RigidBodySync)obj).RpcSetVelocity(reader.ReadVector3()));
    }

    #endregion
}
