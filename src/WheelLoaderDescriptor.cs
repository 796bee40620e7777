/*
 * Describes a wheel loader's steering, boom and bucket pivots, plus its boom and bucket cylinders
 * and bellcrank. Validation checks each rig with ValidationUtils.AreThereNullFields in that order
 * and reports the first problem prefixed with Title(). Otherwise it defers to the base check, and
 * OnValidate logs an editor error on failure.
 */
using UnityEngine;
using Utils;

[DisallowMultipleComponent]
public class WheelLoaderDescriptor : MachineryDescriptor
{
    [NotNull] public Transform steeringAxis;
    [NotNull] public Transform boomAxis;
    [NotNull] public Transform bucketAxis;

    public Cylinder boomCylinder;
    public Cylinder bucketCylinder;
    public Bellcrank bellcrank;

    public override bool ValidateDescriptor()
    {
        object[] objects = {boomCylinder, bucketCylinder, bellcrank};

        ValidateMsg = string.Empty;
        string validateMsgInside = string.Empty;

        foreach (var o in objects)
        {
            bool existNullFields = ValidationUtils.AreThereNullFields(o, out validateMsgInside);
            if (existNullFields)
            {
                ValidateMsg += Title();
                ValidateMsg += validateMsgInside;
                return false;
            }
        }

        return base.ValidateDescriptor();
    }

    private void OnValidate()
    {
        if (!ValidateDescriptor()) Debug.LogError($"Wheel Loader Descriptor error in: {gameObject.name} .Please check.", gameObject);
    }
}
