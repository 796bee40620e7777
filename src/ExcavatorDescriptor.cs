/*
 * Describes an excavator's swing, boom, stick and bucket pivots, plus its cylinder and bellcrank
 * rigs, and checks them in the editor. Validation passes each rig to
 * ValidationUtils.AreThereNullFields and stops at the first one that reports null fields. It then
 * prefixes that message with Title(); otherwise the base check decides, and OnValidate logs an
 * editor error on failure.
 */
using UnityEngine;
using Utils;

[DisallowMultipleComponent]
public class ExcavatorDescriptor : MachineryDescriptor
{
    [NotNull] public Transform swingAxis;
    [NotNull] public Transform boomAxis;
    [NotNull] public Transform stickAxis;
    [NotNull] public Transform bucketAxis;

    public Cylinder boomCylinder;
    public Cylinder stickCylinder;
    public Cylinder bucketCylinder;
    public Bellcrank bellcrank;

    public override bool ValidateDescriptor()
    {
        // The order of this array decides which rig's message is reported when several are
        // incomplete.
        object[] objects = {boomCylinder, stickCylinder, bucketCylinder, bellcrank};

        // Cleared up front so a failure message holds only the current rig's text, not text
        // appended on an earlier run.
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
        if (!ValidateDescriptor()) Debug.LogError($"ExcavatorDescriptor error in: {gameObject.name} .Please check.", gameObject);
    }
}
