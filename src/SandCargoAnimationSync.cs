using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Mirrors the sand cargo a vehicle shows (the point of the cargo animator's state, which follows
/// how full the container is) from the authority to the other clients.
/// </summary>
public class SandCargoAnimationSync : NetAuthorityBehaviour
{
    [SerializeField] private SandCargoDescriptor descriptor;

    protected override void NetUpdate()
    {
        AnimatorStateInfo state = descriptor.SandAnimator.GetCurrentAnimatorStateInfo(0);
        CmdBroadcastCargo(state.shortNameHash, state.normalizedTime);
    }

    [Command(channel = 5)]
    private void CmdBroadcastCargo(int state, float time)
    {
        RpcSetCargo(state, time);
    }

    [ClientRpc(channel = 5)]
    private void RpcSetCargo(int state, float time)
    {
        if (hasAuthority)
        {
            return;
        }
        descriptor.SandAnimator.Play(state, 0, time);
    }

    protected override bool ShouldAddBehaviour()
    {
        SandCargoDescriptor cargo = GetComponent<SandCargoDescriptor>();
        return ObjectUtil.IsNotNull(cargo) && ObjectUtil.IsNotNull(cargo.SandAnimator);
    }

    protected override void AddBehaviourToGameObject()
    {
        descriptor = GetComponent<SandCargoDescriptor>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }
}
