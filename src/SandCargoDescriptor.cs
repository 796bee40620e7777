/*
 * Holds the sand cargo Animator. Validation fails when no animator is assigned, with only Title()
 * as the message; OnValidate then logs an editor error.
 */
using UnityEngine;

internal class SandCargoDescriptor : BaseVehicleDescriptor
{
    public Animator SandAnimator;

    public override bool ValidateDescriptor()
    {
        ValidateMsg = string.Empty;
        string validateMsgInside = string.Empty;

        if (ObjectUtil.IsNull(SandAnimator))
        {
            ValidateMsg += Title();
            ValidateMsg += validateMsgInside;
            return false;
        }

        return base.ValidateDescriptor();
    }

    private void OnValidate()
    {
        if (!ValidateDescriptor()) Debug.LogError($"UserVehicle Sand Cargo Descriptor error in: {gameObject.name} .Please check.", gameObject);
    }
}
