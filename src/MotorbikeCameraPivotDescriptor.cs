/*
 * Motorbike pivot variant whose validation always passes, skipping the joint, transform and base
 * checks.
 */
using UnityEngine;

using UnityEngine.Serialization;



public class MotorbikeCameraPivotDescriptor : CameraPivotDescritor {
    public override bool ValidateDescriptor() {
        return true;
    }
}
