using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Mirrors whether the rotating beacons of a vehicle model spin (the model animator's "Rotate"
/// bool) from the authority to the other clients.
/// </summary>
public class VehicleRotaryLightsSync : NetAuthorityBehaviour
{
    private const string AnimationBoolName = "Rotate";

    public Animator animator;

    protected override void NetUpdate()
    {
        CmdBroadcastRotate(animator.GetBool(AnimationBoolName));
    }

    [Command(channel = 2)]
    private void CmdBroadcastRotate(bool rotate)
    {
        RpcSetRotate(rotate);
    }

    [ClientRpc(channel = 2)]
    private void RpcSetRotate(bool rotate)
    {
        if (hasAuthority)
        {
            return;
        }
        animator.SetBool(AnimationBoolName, rotate);
    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<SelectionRotatingLightContainerDescriptor>()) &&
               ObjectUtil.IsNotNull(GetComponentInChildren<Animator>());
    }

    protected override void AddBehaviourToGameObject()
    {
        animator = GetComponentInChildren<Animator>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }
}
