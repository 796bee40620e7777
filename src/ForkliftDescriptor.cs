using UnityEngine;

/// <summary>
/// The forklift's model pieces that follow the fork: the mast's animator, the fork carriage and
/// the tilt piston of the rail.
/// </summary>
[DisallowMultipleComponent]
public class ForkliftDescriptor : BaseVehicleDescriptor
{
    [SerializeField]
    private Animator mastAnimatorController;
    [SerializeField]
    private Transform fork;
    [SerializeField]
    private Transform railPiston;

    public Animator MastAnimatorController
    {
        get { return mastAnimatorController; }
    }

    public Transform Fork
    {
        get { return fork; }
    }

    public Transform RailPiston
    {
        get { return railPiston; }
    }
}
