/*
 * Mirrors a traffic vehicle's lamps across the network. NetUpdate packs the chassis property
 * block, the bodywork material and the dip light object into a SyncTrafficVehicleLights and sends
 * it as a command. The server relays it as an RPC, and RpcSetLights writes it into the same three
 * places on the other copies. Both calls are matched by the numbers that the static constructor
 * registers.
 */
using Unity;
using UnityEngine;
using UnityEngine.Networking;
using VehicleFactory;

/// <summary>
/// Sends a traffic vehicle's lamps from the copy with authority: the light values its chassis
/// shows (position, brake, blinkers from the renderer's property block; the emergency lamps from
/// the bodywork material) and whether its dip light is on; the other copies show the same. The
/// remote calls are hand-woven; the light state is written and read by GeneratedNetworkCode.
/// </summary>
public class TrafficVehicleLightSync : NetAuthorityBehaviour
{
    /// <summary>
    /// One update's light state: four chassis property values, the bodywork's emergency value, and,
    /// in spotLightStatus, whether the dip light's GameObject is active.
    /// </summary>
    public struct SyncTrafficVehicleLights
    {
        public float PositionLights;
        public float BrakeLights;
        public float LeftBlinkerLights;
        public float RightBlinkerLights;
        public float EmergencyLights;
        public bool spotLightStatus;
    }

    /// <summary>
    /// Set in the static constructor before any instance sends, and written into each message so
    /// that the receiver finds the matching handler.
    /// </summary>
    private static int kCmdCmdBroadcastLights;
    private static int kRpcRpcSetLights;

    public SMKTrafficVehicleGraphicsDescriptor descriptor;
    private MaterialPropertyBlock block;

    private MaterialPropertyBlock Block
    {
        get
        {
            if (block == null)
            {
                block = new MaterialPropertyBlock();
            }
            // Refills the block from the renderer on every access. Reads therefore see the current
            // values, and a write keeps every property it doesn't set.
            descriptor.ChasisRenderer.GetPropertyBlock(block);
            return block;
        }
    }

    protected override void NetUpdate()
    {
        MaterialPropertyBlock current = Block;
        // May be null, in which case the emergency value is sent as 0.
        Material bodyWork = descriptor.GetInstanceBodyWorkMaterial();
        CallCmdBroadcastLights(new SyncTrafficVehicleLights
        {
            PositionLights = current.GetFloat(TrafficVehicleInfo.DIPS_LIGHTS_PROPERTY_NAME),
            BrakeLights = current.GetFloat(TrafficVehicleInfo.BRAKE_LIGHTS_PROPERTY_NAME),
            LeftBlinkerLights = current.GetFloat(TrafficVehicleInfo.LBLINKER_LIGHTS_PROPERTY_NAME),
            RightBlinkerLights = current.GetFloat(TrafficVehicleInfo.RBLINKER_LIGHTS_PROPERTY_NAME),
            EmergencyLights = ObjectUtil.IsNull(bodyWork) ? 0 : bodyWork.GetFloat(TrafficVehicleInfo.EMERGENCY_LIGHTS_PROPERTY_NAME),
            spotLightStatus = descriptor.DipLight.gameObject.activeSelf
        });
    }

    [Command(channel = NetChannel.TrafficChannel)]
    private void CmdBroadcastLights(SyncTrafficVehicleLights lights)
    {
        // The server relays the state to all clients unchanged.
        CallRpcSetLights(lights);
    }

    [ClientRpc(channel = NetChannel.TrafficChannel)]
    private void RpcSetLights(SyncTrafficVehicleLights lights)
    {
        // The copy with authority gets its own update back as well. It already shows these values,
        // so it returns without applying them.
        if (hasAuthority)
        {
            return;
        }

        MaterialPropertyBlock current = Block;
        current.SetFloat(TrafficVehicleInfo.DIPS_LIGHTS_PROPERTY_NAME, lights.PositionLights);
        current.SetFloat(TrafficVehicleInfo.BRAKE_LIGHTS_PROPERTY_NAME, lights.BrakeLights);
        current.SetFloat(TrafficVehicleInfo.LBLINKER_LIGHTS_PROPERTY_NAME, lights.LeftBlinkerLights);
        current.SetFloat(TrafficVehicleInfo.RBLINKER_LIGHTS_PROPERTY_NAME, lights.RightBlinkerLights);
        descriptor.ChasisRenderer.SetPropertyBlock(current);

        Material bodyWork = descriptor.GetInstanceBodyWorkMaterial();
        // Without a bodywork material, the emergency value is dropped.
        if (ObjectUtil.IsNotNull(bodyWork))
        {
            bodyWork.SetFloat(TrafficVehicleInfo.EMERGENCY_LIGHTS_PROPERTY_NAME, lights.EmergencyLights);
        }
        descriptor.DipLight.gameObject.SetActive(lights.spotLightStatus);
    }

    /// <summary>
    /// Traffic vehicles with a dip light, the lamp whose state is sent.
    /// </summary>
    protected override bool ShouldAddBehaviour()
    {
        SMKTrafficVehicleGraphicsDescriptor graphics = GetComponent<SMKTrafficVehicleGraphicsDescriptor>();
        // NetUpdate and RpcSetLights use DipLight without a check, so both the descriptor and its
        // DipLight must be present.
        return ObjectUtil.IsNotNull(graphics) && ObjectUtil.IsNotNull(graphics.DipLight);
    }

    protected override void AddBehaviourToGameObject()
    {
        // Block, NetUpdate and RpcSetLights read descriptor without a check, so it must be set
        // before they run.
        descriptor = GetComponent<SMKTrafficVehicleGraphicsDescriptor>();
    }

    protected override void DefaultConfiguration()
    {
        // Enough to show the blinkers' steps.
        sendRate = 10;
    }

    #region Remote calls

    public void CallCmdBroadcastLights(SyncTrafficVehicleLights lights)
    {
        // A host runs the command itself.
        if (isServer)
        {
            // Called directly like this, the command relays the state to clients at once through
            // CallRpcSetLights.
            CmdBroadcastLights(lights);
            return;
        }

        // The layout is a leading short, the command message type, the registered command number,
        // the object's netId, and then the light state. The static constructor's delegate reads
        // the state back with the matching reader.
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Command);
        writer.WritePackedUInt32((uint)kCmdCmdBroadcastLights);
        writer.Write(netId);
        GeneratedNetworkCode._WriteSyncTrafficVehicleLights_TrafficVehicleLightSync(writer, lights);
        SendCommandInternal(writer, NetChannel.TrafficChannel, "CmdBroadcastLights");
    }

    public void CallRpcSetLights(SyncTrafficVehicleLights lights)
    {
        // Same layout as the command, with the RPC message type and number.
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcSetLights);
        writer.Write(netId);
        GeneratedNetworkCode._WriteSyncTrafficVehicleLights_TrafficVehicleLightSync(writer, lights);
        SendRPCInternal(writer, NetChannel.TrafficChannel, "RpcSetLights");
    }

    static TrafficVehicleLightSync()
    {
        // The same numbers on every machine: commands and RPCs are dispatched by them.
        kCmdCmdBroadcastLights = -1580618437;
        // Each delegate casts the target object and reads the state with the reader that matches
        // the writer used when sending.
        RegisterCommandDelegate(typeof(TrafficVehicleLightSync), kCmdCmdBroadcastLights,
            (obj, reader) => ((TrafficVehicleLightSync)obj).CmdBroadcastLights(
                GeneratedNetworkCode._ReadSyncTrafficVehicleLights_TrafficVehicleLightSync(reader)));

        kRpcRpcSetLights = -1293927355;
        RegisterRpcDelegate(typeof(TrafficVehicleLightSync), kRpcRpcSetLights,
            (obj, reader) => ((TrafficVehicleLightSync)obj).RpcSetLights(
                GeneratedNetworkCode._ReadSyncTrafficVehicleLights_TrafficVehicleLightSync(reader)));
    }

    #endregion
}
