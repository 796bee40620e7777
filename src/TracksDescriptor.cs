/*
 * Holds the left and right track Animators, a track length and a move-clip length. Validation
 * requires both lengths to be positive and each assigned animator to have a controller, and it
 * prefixes every failure with Title() before the base check runs.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class TracksDescriptor : BaseVehicleDescriptor
{
    [NotNull] public Animator leftTrack;

    [NotNull] public Animator rightTrack;

    public float trackLength = 18.3f;

    public float moveClipLength = 3.33f;

    public override bool ValidateDescriptor()
    {
        ValidateMsg = string.Empty;

        if (trackLength <= 0)
        {
            ValidateMsg += Title();
            ValidateMsg += "trackLength must be greater than zero";
            return false;
        }

        if (moveClipLength <= 0)
        {
            ValidateMsg += Title();
            ValidateMsg += "moveClipLength must be greater than zero";
            return false;
        }

        // An unassigned animator passes this check; only an assigned one without a controller
        // fails.
        if (leftTrack != null && leftTrack.runtimeAnimatorController == null)
        {
            ValidateMsg += Title();
            ValidateMsg += "controller is null in left track animator";
            return false;
        }

        if (rightTrack != null && rightTrack.runtimeAnimatorController == null)
        {
            ValidateMsg += Title();
            ValidateMsg += "Controller is null in right track animator";
            return false;
        }

        return base.ValidateDescriptor();
    }
}
