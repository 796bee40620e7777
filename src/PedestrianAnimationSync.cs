using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Mirrors a pedestrian's walk (the Speed and Direction animator floats its controller sets) from
/// the authority to the other clients.
/// </summary>
public class PedestrianAnimationSync : NetAuthorityBehaviour
{
    private static readonly int SpeedId = Animator.StringToHash("Speed");
    private static readonly int DirectionId = Animator.StringToHash("Direction");

    public Animator animator;

    protected override void NetUpdate()
    {
        CmdBroadcastSetAnimator(animator.GetFloat(SpeedId), animator.GetFloat(DirectionId));
    }

    [Command(channel = 3)]
    private void CmdBroadcastSetAnimator(float speed, float direction)
    {
        RpcSetAnimator(speed, direction);
    }

    [ClientRpc(channel = 3)]
    private void RpcSetAnimator(float speed, float direction)
    {
        if (hasAuthority)
        {
            return;
        }
        animator.SetFloat(SpeedId, speed);
        animator.SetFloat(DirectionId, direction);
    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<PedestrianController>()) && ObjectUtil.IsNotNull(GetComponent<Animator>());
    }

    protected override void AddBehaviourToGameObject()
    {
        animator = GetComponent<Animator>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 6;
    }
}
