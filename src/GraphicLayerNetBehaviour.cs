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
        CmdBroadcastLayer(gameObject.layer);
    }

    [Command(channel = 5)]
    private void CmdBroadcastLayer(int layer)
    {
        RpcSetLayer(layer);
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
}
