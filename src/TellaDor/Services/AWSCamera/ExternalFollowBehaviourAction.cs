/*
 * Keeps the owner at a fixed offset from a target, positioned from the target's yaw and angled
 * from the target's pitch and yaw plus a pivot offset. OnEnter reads the offset position and
 * rotation once from the behaviour data's pivot local transform, so later changes to that pivot
 * are not seen until the state is entered again.
 */
namespace TellaDor.Services.AWSCamera
{
    using HutongGames.PlayMaker;

    using UnityEngine;

    [ActionCategory("SMK Camera Behaviours")]
    public class ExternalFollowBehaviourAction : BaseCameraBehaviourAction
    {
        private GameObject cachedObject;
        private Transform myTransform;
        private GameObject cachedTarget;
        private Transform targetTransform;
        private Pivot currentPivot;
        private FollowTransformBehaviourData sfData;
        Vector3 currentOffsetPosition;
        Quaternion currentOffsetRotation;

        public override void OnEnter()
        {
            base.OnEnter();
            Object currentData = cameraBehaviourData.Value;
            sfData = (FollowTransformBehaviourData)currentData;

            cachedObject = base.Fsm.GetOwnerDefaultTarget(gameObject);
            myTransform = cachedObject.transform;

            cachedTarget = sfData.Target;
            targetTransform = cachedTarget.transform;
            currentPivot = cachedTarget.GetComponent<Pivot>();
            currentOffsetPosition = sfData.Pivot.transform.localPosition;
            currentOffsetRotation = sfData.Pivot.transform.localRotation;
        }

        public override void OnLateUpdate()
        {
            // Unity's null check also catches a destroyed target, which stops the follow without
            // an error.
            if (targetTransform == null)
                return;
            float myYRot = targetTransform.rotation.eulerAngles.y;
            Quaternion rotationOnlyOnY = Quaternion.Euler(0, myYRot, 0);
            // Only yaw goes into the matrix, so the target's pitch and roll never swing the
            // offset. For example, offset (0, 2, -5) with yaw 90 puts the owner at the target
            // position plus (-5, 2, 0).
            Matrix4x4 matrix = Matrix4x4.TRS(targetTransform.position, rotationOnlyOnY, Vector3.one);
            myTransform.position = matrix.MultiplyPoint3x4(currentOffsetPosition);

            float rotX = CalculateRotation(targetTransform.rotation.eulerAngles.x, currentOffsetRotation.eulerAngles.x);
            float rotY = CalculateRotation(targetTransform.rotation.eulerAngles.y, currentOffsetRotation.eulerAngles.y);
            // Roll is always zero, so the camera never banks with the target.
            myTransform.rotation = Quaternion.Euler(rotX, rotY, 0);
        }

        /// <summary>
        /// Returns the target plus offset angle, shifted by a multiple of 360 that Quaternion.Euler
        /// treats as the same angle. For example, 10 and 20 become -350, then -330, then -690,
        /// which is equivalent to 30.
        /// </summary>
        private float CalculateRotation(float targetAngle, float offsetAngle)
        {
            float euler = targetAngle > 180 ? targetAngle : targetAngle - 360;
            euler += offsetAngle;
            euler = euler > 180 ? euler : euler - 360;
            return euler;
        }
    }
}
