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
        CmdBroadcastVelocity(body.velocity);
    }

    [Command(channel = 4)]
    private void CmdBroadcastVelocity(Vector3 velocity)
    {
        RpcSetVelocity(velocity);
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
}
