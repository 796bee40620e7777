using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Mirrors a motorbike's suspension from the authority to the other clients: whether its animator
/// runs (a failed suspension stops it) and the points its front and rear layers show.
/// </summary>
public class MotorBikeSuspensionSync : NetAuthorityBehaviour
{
    /// <summary>
    /// The animator's layers of the front and rear suspension.
    /// </summary>
    private const int FrontLayer = 1;
    private const int RearLayer = 2;

    public AnimationSuspensionDescriptor descriptor;

    protected override void NetUpdate()
    {
        Animator animator = descriptor.animator;
        CmdBroadcastSuspension(animator.enabled, animator.GetCurrentAnimatorStateInfo(FrontLayer).normalizedTime,
            animator.GetCurrentAnimatorStateInfo(RearLayer).normalizedTime);
    }

    [Command(channel = 2)]
    private void CmdBroadcastSuspension(bool running, float front, float rear)
    {
        RpcSetSuspension(running, front, rear);
    }

    [ClientRpc(channel = 2)]
    private void RpcSetSuspension(bool running, float front, float rear)
    {
        if (hasAuthority)
        {
            return;
        }

        Animator animator = descriptor.animator;
        animator.enabled = running;
        animator.Play(animator.GetCurrentAnimatorStateInfo(FrontLayer).shortNameHash, FrontLayer, front);
        animator.Play(animator.GetCurrentAnimatorStateInfo(RearLayer).shortNameHash, RearLayer, rear);
    }

    protected override bool ShouldAddBehaviour()
    {
        AnimationSuspensionDescriptor suspension = GetComponent<AnimationSuspensionDescriptor>();
        return ObjectUtil.IsNotNull(suspension) && ObjectUtil.IsNotNull(suspension.animator);
    }

    protected override void AddBehaviourToGameObject()
    {
        descriptor = GetComponent<AnimationSuspensionDescriptor>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 6;
    }
}
