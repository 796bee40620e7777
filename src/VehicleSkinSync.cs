using UnityEngine;
using UnityEngine.Networking;

public class VehicleSkinSync : NetAuthorityBehaviour 
{
    public VehicleMeshDescriptor descriptor;
    private VehicleMeshDescriptor.Skin.Id currentSkinId;

    /// <summary>
    /// Sends nothing while no skin is selected.
    /// </summary>
    protected override void NetUpdate()
    {
        if(ObjectUtil.IsNotNull(descriptor.CurrentSkin))
        {
            CmdBroadcastSkin(descriptor.CurrentSkin.id);
        }
    }

    [Command(channel = 2)]
    void CmdBroadcastSkin(VehicleMeshDescriptor.Skin.Id skinId)
    {
        RpcSetSkin(skinId);
    }

    [ClientRpc(channel = 2)]
    void RpcSetSkin(VehicleMeshDescriptor.Skin.Id skinId)
    {
        // Skips its own echo and repeats, since the id is resent every second and reapplying would
        // redo the skin each time.
        if(hasAuthority || currentSkinId == skinId)
        {
            return;
        }

        descriptor.SetSkinById(skinId);
        currentSkinId = skinId;
    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<VehicleMeshDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        descriptor = GetComponent<VehicleMeshDescriptor>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }
}
