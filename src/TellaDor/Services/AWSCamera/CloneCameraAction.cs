/*
 * Each late update, passes the owner's transform and the transform of the target in its
 * SimpleCameraBehaviourData to TransformUtils.CopyTransform.
 */
namespace TellaDor.Services.AWSCamera
{
    using HutongGames.PlayMaker;

    using UnityEngine;

    [ActionCategory("SMK Camera Behaviours")]
    public class CloneCameraAction : BaseCameraBehaviourAction
    {
        private GameObject cachedObject;
        private Transform myTransform;
        private GameObject cachedTarget;
        private Transform targetTransform;
        private SimpleCameraBehaviourData sfData;

        public override void OnEnter()
        {
            base.OnEnter();
            Object currentData = cameraBehaviourData.Value;
            // A direct cast, so behaviour data of any other type throws an InvalidCastException on
            // entry.
            sfData = (SimpleCameraBehaviourData)currentData;

            cachedObject = base.Fsm.GetOwnerDefaultTarget(gameObject);
            myTransform = cachedObject.transform;

            cachedTarget = sfData.Target;
            targetTransform = cachedTarget.transform;
        }

        public override void OnLateUpdate()
        {
            // Running in late update means the target's movement from this frame's updates is
            // already applied.
            TransformUtils.CopyTransform(myTransform, targetTransform);
        }
    }
}
