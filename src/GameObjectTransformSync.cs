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
        CmdBroadcastScale(transform.localScale);
    }

    [Command(channel = 5)]
    private void CmdBroadcastScale(Vector3 scale)
    {
        RpcSetScale(scale);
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
}
