/*
 * PI pivot variant whose validation always passes, skipping all inherited checks.
 */
using UnityEngine;

using UnityEngine.Serialization;



public class PICameraPivotDescritor : CameraPivotDescritor {

    public override bool ValidateDescriptor() {

        return true;

    }

}
