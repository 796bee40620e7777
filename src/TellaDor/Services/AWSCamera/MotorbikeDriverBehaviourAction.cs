/*
 * Puts the owner at the driver's head on the main vehicle's motorbike and rolls it with the bike's
 * lean input. Injection subscribes to the vehicle-ready event, and the handler fetches the lean,
 * sensor and input components from the main vehicle. Until the lean component is found, late
 * update does nothing. OnEnter casts the behaviour data, caches the owner and target transforms,
 * takes the maximum lean from the target and reads the head offset from the pivot. Each late
 * update sets the position from the target with a forward offset that scales with acceleration,
 * then sets the rotation from the bike's angles with a lean roll.
 */
namespace TellaDor.Services.AWSCamera
{
    using HutongGames.PlayMaker;

    using UnityEngine;

    using VehicleDynamics;
    using VehicleDynamics.Sensor;

    [ActionCategory("SMK Camera Behaviours")]
    public class MotorbikeDriverBehaviourAction : BaseCameraBehaviourAction
    {
        public FsmFloat bodyMaxLean;
        public FsmFloat accelerationSmoothness;

        private IMotorcycleLean leanController;
        private IVehicleService vehicleService;

        [Zenject.Inject]
        private void Resolve(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        private void OnVehicleReady()
        {
            // These components are fetched only when the vehicle is ready, so late update needs
            // that event to have fired before it can do anything.
            leanController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IMotorcycleLean>();
            sensors = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISensorController>();
            vehicleInput = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleInput>();
        }

        private GameObject cachedObject;
        private Transform myTransform;
        private GameObject cachedTarget;
        private Transform targetTransform;
        private MotorBikeDriverBehaviourData sfData;
        private Vector3 driverHeadOffset;
        private ISensorController sensors;
        private IVehicleInput vehicleInput;

        public override void OnEnter()
        {
            base.OnEnter();
            Object currentData = cameraBehaviourData.Value;
            sfData = (MotorBikeDriverBehaviourData)currentData;

            cachedObject = base.Fsm.GetOwnerDefaultTarget(gameObject);
            myTransform = cachedObject.transform;

            cachedTarget = sfData.Target;
            targetTransform = cachedTarget.transform;
            // Replaces any value set on this action with the target's BodyLeanDescriptor. A target
            // without that component fails here.
            bodyMaxLean = (FsmFloat)cachedTarget.gameObject.GetComponent<BodyLeanDescriptor>().bodyMaxLean;

            PivotTypeIsUsed pivotData = sfData.Pivot.GetPivotTypeInfo(sfData.PivotType);
            driverHeadOffset = pivotData.PositionOffset;
        }

        public override void OnLateUpdate()
        {
            if (leanController == null)
                return;

            if (myTransform == null || targetTransform == null)
                return;

            // True only when the rear brake exceeds the front and the front is under 0.05. For
            // example, rear 0.6 with front 0 gives true, so the multiplier is +1; otherwise it is
            // -1.
            bool leftBrake = vehicleInput.RearBrake() > vehicleInput.FrontBrake() && vehicleInput.FrontBrake() < 0.05f;
            float accelValue = (leftBrake ? 1 : -1) * sensors.AccelerationNormalized.z;
            // For example, acceleration z 0.5 with smoothness 0.2 and multiplier -1 gives a
            // forward offset of -0.1.
            Vector3 accelerationOffset = Vector3.forward * accelValue * accelerationSmoothness.Value;

            // Despite the names, myYRot holds the target's X angle and myZRot its Y angle, so the
            // matrix follows pitch and yaw but not roll.
            float myYRot = targetTransform.rotation.eulerAngles.x;
            float myZRot = targetTransform.rotation.eulerAngles.y;

            Quaternion rotationZOnly = Quaternion.Euler(myYRot, myZRot, 0);
            Matrix4x4 matrix = Matrix4x4.TRS(targetTransform.position, rotationZOnly, Vector3.one);
            myTransform.position = matrix.MultiplyPoint3x4(accelerationOffset + driverHeadOffset);


            // The bike is taken to be the target's parent, so a target without a parent fails
            // here.
            Transform motoTransform = targetTransform.parent;
            Vector3 driverRotation = new Vector3(motoTransform.rotation.eulerAngles.x, motoTransform.rotation.eulerAngles.y, 0);
            myTransform.rotation = Quaternion.Euler(driverRotation);

            Vector3 eulerRotation = motoTransform.localRotation.eulerAngles;
            float td = leanController.LeanInput;
            // Only the roll is replaced. For example, LeanInput 0.5 with bodyMaxLean 30 gives a
            // roll of -15 degrees on top of the bike's local pitch and yaw.
            eulerRotation.z = td * -bodyMaxLean.Value;
            myTransform.localRotation = Quaternion.Euler(eulerRotation);
        }

        public override void OnExit()
        {
            // Only the local position is reset on exit; the rotation is left as the last frame set
            // it.
            myTransform.localPosition = Vector3.zero;
        }
    }
}
