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
        CmdBroadcastColor(descriptor.CurrentColor);
    }

    [Command(channel = 3)]
    private void CmdBroadcastColor(Color color)
    {
        RpcSetColor(color);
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
}
