/*
 * Validates a camera pivot set-up on a vehicle. ValidateDescriptor checks the joint if one is
 * assigned, then the transform, and only then runs the base descriptor's checks. It stops at the
 * first failure and leaves the reason in ValidateMsg.
 */
using UnityEngine;

using UnityEngine.Serialization;



public class CameraPivotDescritor : BaseVehicleDescriptor {
    [NotNull]
    public ConfigurableJoint joint;



    public override bool ValidateDescriptor() {

        // A missing joint is not an error here; only an assigned joint has its motion settings
        // checked.
        if (joint != null) {

            bool jResult = CheckJoint();

            if (!jResult) return false;

        }

        bool tResult = CheckTransform();

        if (!tResult) return false;

        return base.ValidateDescriptor();

    }



    private bool CheckJoint() {

        return CheckLocked();

    }

    private bool CheckLocked() {

        bool move = joint.xMotion == ConfigurableJointMotion.Locked && joint.zMotion == ConfigurableJointMotion.Locked;

        // The pivot may swing only about X and Z within limits, and Y rotation must be locked; Y
        // translation is not checked.
        bool rot = joint.angularXMotion == ConfigurableJointMotion.Limited && joint.angularYMotion == ConfigurableJointMotion.Locked && joint.angularZMotion == ConfigurableJointMotion.Limited;

        if (!move)

            ValidateMsg = "Motion Lock Error. Please check";

        // If both checks fail, the rotation message overwrites the motion one, so ValidateMsg
        // reports only the last failure.
        if (!rot)

            ValidateMsg = "Rotation Lock Error. Please check";

        return move && rot;
    }



    private bool CheckTransform() {

        if (transform.localPosition != Vector3.zero) {

            ValidateMsg = "Position must be (0, 0, 0)";

            return false;

        }

        if (transform.localRotation != Quaternion.identity) {

            ValidateMsg = "Rotation must be (0, 0, 0)";

            return false;

        }

        return true;

    }

}
