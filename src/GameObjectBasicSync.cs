using UnityEngine.Networking;

/// <summary>
/// Mirrors the object's name from the authority to the other clients: copies are spawned under
/// the prefab's name, and the authority may have renamed its own. An object the server spawned
/// and then puts away (inactive) leaves the other stations until it is shown again.
/// </summary>
public class GameObjectBasicSync : NetAuthorityBehaviour
{
    private void OnEnable()
    {
        if (NetworkServer.active && !netId.IsEmpty() && !isServer)
        {
            NetworkServer.Spawn(gameObject);
        }
    }

    private void OnDisable()
    {
        if (isServer)
        {
            NetworkServer.UnSpawn(gameObject);
        }
    }

    protected override void NetUpdate()
    {
        CallCmdBroadcastName(name);
    }

    [Command(channel = 5)]
    private void CmdBroadcastName(string objectName)
    {
        CallRpcSetName(objectName);
    }

    [ClientRpc(channel = 5)]
    private void RpcSetName(string objectName)
    {
        if (hasAuthority)
        {
            return;
        }
        name = objectName;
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

    #region Remote calls

    private static int kCmdCmdBroadcastName;
    private static int kRpcRpcSetName;

    public void CallCmdBroadcastName(string objectName)
    {
        // A host runs the command itself.
        if (isServer)
        {
            CmdBroadcastName(objectName);
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Command);
        writer.WritePackedUInt32((uint)kCmdCmdBroadcastName);
        writer.Write(netId);
        writer.Write(objectName);
        SendCommandInternal(writer, 5, "CmdBroadcastName");
    }

    public void CallRpcSetName(string objectName)
    {
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcSetName);
        writer.Write(netId);
        writer.Write(objectName);
        SendRPCInternal(writer, 5, "RpcSetName");
    }

    static GameObjectBasicSync()
    {
        // The same numbers on every machine: commands and RPCs are dispatched by them.
        kCmdCmdBroadcastName = -1836412705;
        RegisterCommandDelegate(typeof(GameObjectBasicSync), kCmdCmdBroadcastName,
            (obj, reader) => ((GameObjectBasicSync)obj).CmdBroadcastName(reader.ReadString()));

        kRpcRpcSetName = 1537260934;
        RegisterRpcDelegate(typeof(GameObjectBasicSync), kRpcRpcSetName,
            (obj, reader) => ((GameObjectBasicSync)obj).RpcSetName(reader.ReadString()));
    }

    #endregion
}
