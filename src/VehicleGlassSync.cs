using Unity;
using UnityEngine;
using UnityEngine.Networking;
using TellaDor.Vehicles;

/// <summary>
/// Sends how broken and how muddy the windshield glass is (the glass material's shader values)
/// from the copy with authority; the other copies set them on their glass. The remote calls are
/// hand-woven; the glass state is written and read by GeneratedNetworkCode.
/// </summary>
public class VehicleGlassSync : NetAuthorityBehaviour
{
    public struct SyncGlass
    {
        public float glassValue;
        public float mudValue;
    }

    private static int kCmdCmdBroadcastGlass;
    private static int kRpcRpcSetGlass;

    public VehicleMeshDescriptor descriptor;
    private Material glassMaterial;

    /// <summary>
    /// The model's interior glass material, found on first use; null on a model without one.
    /// </summary>
    private Material GlassMaterial
    {
        get
        {
            if (ObjectUtil.IsNull(glassMaterial))
            {
                glassMaterial = WindshieldManager.GetGlassMaterial(descriptor.mainSkinnedMesh);
            }
            return glassMaterial;
        }
    }

    protected override void NetUpdate()
    {
        if (ObjectUtil.IsNull(GlassMaterial))
        {
            return;
        }

        CallCmdBroadcastGlass(new SyncGlass
        {
            glassValue = GlassMaterial.GetFloat(GlassHelper.BROKEN_GLASS_SHADER_PROPERTY),
            mudValue = GlassMaterial.GetFloat(GlassHelper.MUD_GLASS_SHADER_PROPERTY)
        });
    }

    [Command(channel = NetChannel.VehicleChannel)]
    private void CmdBroadcastGlass(SyncGlass glass)
    {
        CallRpcSetGlass(glass);
    }

    [ClientRpc(channel = NetChannel.VehicleChannel)]
    private void RpcSetGlass(SyncGlass glass)
    {
        if (hasAuthority || ObjectUtil.IsNull(GlassMaterial))
        {
            return;
        }

        GlassMaterial.SetFloat(GlassHelper.BROKEN_GLASS_SHADER_PROPERTY, glass.glassValue);
        GlassMaterial.SetFloat(GlassHelper.MUD_GLASS_SHADER_PROPERTY, glass.mudValue);
    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<GlassDescriptor>()) && ObjectUtil.IsNotNull(GetComponent<VehicleMeshDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        descriptor = GetComponent<VehicleMeshDescriptor>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }

    #region Remote calls

    public void CallCmdBroadcastGlass(SyncGlass glass)
    {
        // A host runs the command itself.
        if (isServer)
        {
            CmdBroadcastGlass(glass);
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Command);
        writer.WritePackedUInt32((uint)kCmdCmdBroadcastGlass);
        writer.Write(netId);
        GeneratedNetworkCode._WriteSyncGlass_VehicleGlassSync(writer, glass);
        SendCommandInternal(writer, NetChannel.VehicleChannel, "CmdBroadcastGlass");
    }

    public void CallRpcSetGlass(SyncGlass glass)
    {
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcSetGlass);
        writer.Write(netId);
        GeneratedNetworkCode._WriteSyncGlass_VehicleGlassSync(writer, glass);
        SendRPCInternal(writer, NetChannel.VehicleChannel, "RpcSetGlass");
    }

    static VehicleGlassSync()
    {
        // The same numbers on every machine: commands and RPCs are dispatched by them.
        kCmdCmdBroadcastGlass = 1420275053;
        RegisterCommandDelegate(typeof(VehicleGlassSync), kCmdCmdBroadcastGlass,
            (obj, reader) => ((VehicleGlassSync)obj).CmdBroadcastGlass(GeneratedNetworkCode._ReadSyncGlass_VehicleGlassSync(reader)));

        kRpcRpcSetGlass = 1807900171;
        RegisterRpcDelegate(typeof(VehicleGlassSync), kRpcRpcSetGlass,
            (obj, reader) => ((VehicleGlassSync)obj).RpcSetGlass(GeneratedNetworkCode._ReadSyncGlass_VehicleGlassSync(reader)));
    }

    #endregion
}
