/*
 * Turns the owner object left or right about its local Y axis while the head-left or head-right
 * camera button is held, and eases it back to a rest rotation when neither is held. Injection
 * through Resolve must happen before OnEnter, because OnEnter subscribes to the camera service's
 * pivot event. OnEnter caches the transform and records its starting local angles as the rest
 * rotation, and OnExit unsubscribes. While the state is active, a driving-type pivot change
 * replaces the rest rotation with that pivot's rotation offset.
 */
namespace TellaDor.Services.AWSCamera
{
    using HutongGames.PlayMaker;
    using UnityEngine;
    using Zenject;

    [ActionCategory("SMK Camera Behaviours")]
    public class CameraRotationByInputAction : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;
        public FsmFloat RotationSmoothness;
        public FsmFloat RotationLimitLeft;
        public FsmFloat RotationLimitRight;
        public FsmBool EnableBehaviour;

        private bool leftPressed = false;
        private bool rightPressed = false;
        private Vector3 initialRotation = Vector3.zero;
        private Transform cameraTransform;
        private IInputService _inputService;
        private IAWSCameraService _cameraService;

        public override void OnEnter()
        {
            GameObject cachedObject = base.Fsm.GetOwnerDefaultTarget(gameObject);
            cameraTransform = cachedObject.transform;
            // The rest rotation is taken once per state entry, so any rotation applied to the
            // transform before entry becomes the return target.
            initialRotation = cameraTransform.localEulerAngles;
            _cameraService.OnCameraPivotChanged += UpdateCameraPivot;
        }

        public override void OnExit()
        {
            _cameraService.OnCameraPivotChanged -= UpdateCameraPivot;
        }

        /// <summary>
        /// Pivot changes of any other type are ignored, so the rest rotation stays as it was.
        /// </summary>
        private void UpdateCameraPivot(ILogicCamera camera, Pivot pivot, PIVOT_TYPE type)
        {
            if (type == PIVOT_TYPE.DRIVING)
            {
                initialRotation = pivot.GetPivotTypeInfo(PIVOT_TYPE.DRIVING).RotationOffset;
            }
        }

        [Inject]
        private void Resolve(IInputService inputService, IAWSCameraService cameraService)
        {
            _inputService = inputService;
            _cameraService = cameraService;
        }

        public override void OnUpdate()
        {
            // When disabled, the camera stays wherever it is and does not ease back.
            if (!EnableBehaviour.Value)
                return;
            leftPressed = _inputService.GetButton(RewiredActions.Camera_HeadLeft);
            rightPressed = _inputService.GetButton(RewiredActions.Camera_HeadRight);

            // The left button wins when both are held. The Slerp factor is smoothness times
            // deltaTime, so with smoothness 5 at 0.02 s per frame each frame covers 10% of the
            // remaining angle. Slerp clamps factors above 1, which makes it snap. The left limit
            // is negated so that positive values in both limit fields turn to opposite sides. Each
            // target rotation is pure yaw, so any X or Z tilt also eases to zero while turning.
            if (leftPressed)
                cameraTransform.localRotation = Quaternion.Slerp(
                        cameraTransform.localRotation,
                        Quaternion.Euler(new Vector3(0f, -RotationLimitLeft.Value, 0f)),
                        RotationSmoothness.Value * Time.deltaTime);
            else if (rightPressed)
                cameraTransform.localRotation = Quaternion.Slerp(
                        cameraTransform.localRotation,
                        Quaternion.Euler(new Vector3(0f, RotationLimitRight.Value, 0f)),
                        RotationSmoothness.Value * Time.deltaTime);
            else
                cameraTransform.localRotation = Quaternion.Slerp(
                        cameraTransform.localRotation,
                        Quaternion.Euler(initialRotation),
                        RotationSmoothness.Value * Time.deltaTime);
        }
    }
}
