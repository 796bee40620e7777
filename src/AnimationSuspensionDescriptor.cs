using UnityEngine;

/// <summary>
/// The motorcycle's suspension animator (front and rear layers) and, for tuning, fixed
/// compressions that replace the wheels' own; a failed suspension drops the absorber by
/// SuspensionFailureOffset.
/// </summary>
[DisallowMultipleComponent]
public class AnimationSuspensionDescriptor : BaseVehicleDescriptor
{
    public Animator animator;

    [SerializeField]
    private bool overrideBehaviour;
    [SerializeField, Range(0f, 1f)]
    private float overrideFrontSuspension;
    [SerializeField, Range(0f, 1f)]
    private float overrideRearSuspension;
    [SerializeField]
    private Vector3 suspensionFailureOffset;

    public bool OverrideBehaviour
    {
        get { return overrideBehaviour; }
    }

    public float OverrideFrontSuspension
    {
        get { return overrideFrontSuspension; }
    }

    public float OverrideRearSuspension
    {
        get { return overrideRearSuspension; }
    }

    public Vector3 SuspensionFailureOffset
    {
        get { return suspensionFailureOffset; }
    }
}
