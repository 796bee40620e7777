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
        CmdBroadcastName(name);
    }

    [Command(channel = 5)]
    private void CmdBroadcastName(string objectName)
    {
        RpcSetName(objectName);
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
}
