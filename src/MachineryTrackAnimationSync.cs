using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Mirrors how fast the left and right tracks of a machine run (their animators' speeds) from the
/// authority to the other clients.
/// </summary>
public class MachineryTrackAnimationSync : NetAuthorityBehaviour
{
    public TracksDescriptor descriptor;

    protected override void NetUpdate()
    {
        CmdBroadcastTracks(descriptor.leftTrack.speed, descriptor.rightTrack.speed);
    }

    [Command(channel = 2)]
    private void CmdBroadcastTracks(float left, float right)
    {
        RpcSetTracks(left, right);
    }

    [ClientRpc(channel = 2)]
    private void RpcSetTracks(float left, float right)
    {
        if (hasAuthority)
        {
            return;
        }
        descriptor.leftTrack.speed = left;
        descriptor.rightTrack.speed = right;
    }

    protected override bool ShouldAddBehaviour()
    {
        TracksDescriptor tracks = GetComponent<TracksDescriptor>();
        return ObjectUtil.IsNotNull(tracks) && ObjectUtil.IsNotNull(tracks.leftTrack) && ObjectUtil.IsNotNull(tracks.rightTrack);
    }

    protected override void AddBehaviourToGameObject()
    {
        descriptor = GetComponent<TracksDescriptor>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 6;
    }
}
