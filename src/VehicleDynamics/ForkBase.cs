/*
 * Base for a forklift fork that stores per-axis input, converts it into per-step increments and
 * tracks pallet contact and lift stops. Awake takes the physics fork from child 0, along with its
 * Rigidbody and ForkPalletController, and subscribes to the controller's pallet and stop events.
 * When the vehicle finishes spawning, HandleOnCompletedSpawn clears the stops and pallet, fetches
 * engine and gearbox, and calls SetModelTransform. That call puts the fork at its rest pose,
 * resets the accumulators and records the model-space offset. Subclasses supply CheckLimits to
 * bound each step.
 */
using System;
using UnityEngine;
using Zenject;

namespace VehicleDynamics
{
    public abstract class ForkBase : MonoBehaviour, IFork
    {
        const float EXP_BASE = 10f;

        [SerializeField, Header("Fork speeds")]
        protected float liftSpeed;
        [SerializeField]
        protected float slideShiftSpeed;
        [SerializeField]
        protected float forwardShiftSpeed;
        [SerializeField]
        protected float tiltSpeed;

        [SerializeField, Header("Fork limits")]
        protected float maxLiftLimit;
        [SerializeField]
        protected float minLiftLimit;
        [SerializeField]
        protected float maxSlideShiftLimit;
        [SerializeField]
        protected float minSlideShiftLimit;
        [SerializeField]
        protected float maxForwardShiftLimit;
        [SerializeField]
        protected float minForwardShiftLimit;
        [SerializeField]
        protected float maxTiltLimit;
        [SerializeField]
        protected float minTiltLimit;

        [SerializeField]
        private Transform visual;

        protected Transform _physicsFork;
        protected Rigidbody _forkRigidbody;

        public float lerpFactor = EXP_BASE;

        protected float _forkLiftInput;
        protected float _forkSlideShiftInput;
        protected float _forkForwardShiftInput;
        protected float _forkTiltInput;
        /// <summary>
        /// Rest position of the physics fork in the lift model's local space, taken in
        /// SetModelTransform.
        /// </summary>
        protected Vector3 _forkOffset;
        protected Transform _forkLiftModelTransform;
        /// <summary>
        /// Translation and tilt accumulated from input steps; both are reset to zero in
        /// SetModelTransform.
        /// </summary>
        protected Vector3 _acumTranslation;
        protected float _acumTilt;
        protected Vector3 _initialRigidBodyPosition;
        protected IVehicleService _vehicleService;
        /// <summary>
        /// Lift, side and forward offset in model space, written by subclasses when moving the fork
        /// and compared in IsMoving.
        /// </summary>
        public Vector3 deltaYZ;
        // States
        public float Lift { get; protected set; }
        public float Tilt { get; protected set; }
        public float SideShift { get; protected set; }
        public float ForwardShift { get; protected set; }

        public bool IsLifting { get; protected set; }
        public bool IsTitling { get; protected set; }
        public bool IsSideShifting { get; protected set; }
        public bool IsForwardShifting { get; protected set; }
        public bool TinesLights { get; protected set; }

        /// <summary>
        /// False after Awake and set true only by SetModelTransform.
        /// </summary>
        protected bool _readyToUpdate;

        protected IEngine m_Engine;
        IGearbox m_Gear;
        protected ForkPalletController _palletController;
        protected GameObject _palletIn;
        /// <summary>
        /// Set from stop-movement normals and checked in SetLiftInput; both are cleared on spawn.
        /// </summary>
        bool _stopMovementDown;
        bool _stopMovementUp;

        protected Light[] tinesLights;

        /// <summary>
        /// Zero at rest height and positive when raised, in the rigidbody's local units.
        /// </summary>
        public float LiftInCm => _forkRigidbody.transform.localPosition.y - _initialRigidBodyPosition.y;

        protected abstract void CheckLimits(ref float factorY, ref float factorX, ref float factorZ, ref float factorTilt);

        public event Action OnOutOfFrustum;

        /// <summary>
        /// Removes the completed-spawn handler that a subclass registers on the injected service.
        /// </summary>
        protected void OnDestroy()
        {
            if (_vehicleService != null)
            {
                _vehicleService.OnCompletedSpawn -= HandleOnCompletedSpawn;
            }
        }

        public Transform GetVisual()
        {
            return visual;
        }

        public Transform GetFork()
        {
            return _forkRigidbody.transform;
        }

        public ForkPalletController GetPalletController()
        {
            return _palletController;
        }

        protected virtual void HandleOnCompletedSpawn()
        {
            _stopMovementDown = false;
            _stopMovementUp = false;
            _palletIn = null;
            var fork = _vehicleService.MainVehicle.Model3D.transform;
            var vehicle = _vehicleService.MainVehicle.Dynamics.VehicleBase.transform;
            m_Engine = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
            m_Gear = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IGearbox>();
            // Places this object at the vehicle's pose and uses the 3D model as the reference for
            // fork offsets.
            SetModelTransform(vehicle.position, vehicle.rotation, fork);
            tinesLights = GetComponentsInChildren<Light>();
        }

        public void SetModelTransform(Vector3 pos, Quaternion rot, Transform t)
        {
            transform.position = pos;
            transform.rotation = rot;
            // Resetting to rest before the offset is taken on the following lines makes
            // _forkOffset measure the rest pose.
            _forkRigidbody.transform.localPosition = _initialRigidBodyPosition;
            _acumTranslation = Vector3.zero;
            _acumTilt = 0;
            _forkLiftModelTransform = t;
            _forkOffset = t.InverseTransformPoint(_forkRigidbody.transform.position);
            _readyToUpdate = true;
        }

        /// <summary>
        /// Per-step increments: a lift speed of 0.5 with full input over 0.02 s is 0.01.
        /// </summary>
        protected virtual void GatherInput(out float factorY, out float factorX, out float factorZ, out float factorTilt)
        {
            factorY = liftSpeed * _forkLiftInput * Time.deltaTime;
            factorX = slideShiftSpeed * _forkSlideShiftInput * Time.deltaTime;
            factorZ = forwardShiftSpeed * _forkForwardShiftInput * Time.deltaTime;
            factorTilt = tiltSpeed * _forkTiltInput * Time.deltaTime;
        }

        /// <summary>
        /// Only lift is filtered, and only when the input is set: a stop that arrives later leaves
        /// the stored input unchanged until the next call.
        /// </summary>
        public void SetLiftInput(float liftInput)
        {
            if (liftInput > 0 && _stopMovementUp)
            {
                _forkLiftInput = 0;
            }
            else
            if (liftInput < 0 && _stopMovementDown)
            {
                _forkLiftInput = 0;
            }
            else
                _forkLiftInput = liftInput;
        }

        public void SetTiltInput(float tiltInput)
        {
            _forkTiltInput = tiltInput;
        }

        public void SetSideShifter(float sideShifterInput)
        {
            _forkSlideShiftInput = sideShifterInput;
        }

        public void SetForwardShifter(float forwardShifterInput)
        {
            _forkForwardShiftInput = forwardShifterInput;
        }

        public void SetTinesPoint(bool tinesPointsInput)
        {
            TinesLights = tinesPointsInput;
        }

        public bool IsMoving()
        {
            // With every input zero, this returns false and keeps the last movement.
            if (_forkLiftInput == 0 && _forkForwardShiftInput == 0 && _forkSlideShiftInput == 0 && _forkTiltInput == 0)
            {
                return false;
            }

            // Later checks overwrite mov, so tilt wins over side shift, and side shift over lift;
            // forward shift alone sets nothing.
            if (_forkLiftInput > 0)
            {
                mov = Movement.UP;
            }

            if (_forkLiftInput < 0)
            {
                mov = Movement.DOWN;
            }

            if (_forkSlideShiftInput > 0)
            {
                mov = Movement.R;
            }

            if (_forkSlideShiftInput < 0)
            {
                mov = Movement.L;
            }

            if (_forkTiltInput > 0)
            {
                mov = Movement.PITCH_DOWN;
            }

            if (_forkTiltInput < 0)
            {
                mov = Movement.PITCH_UP;
            }

            // True only when deltaYZ's x or y changed since the values last stored; holding lift
            // against a limit leaves deltaYZ unchanged and gives false.
            if (lastX != deltaYZ.x || lastY != deltaYZ.y)
            {
                lastX = deltaYZ.x;
                lastY = deltaYZ.y;
                return true;
            }

            return false;
        }

        float lastX;
        float lastY;

        Movement mov;
        public Movement GetMovement()
        {
            return mov;
        }

        /// <summary>
        /// Needs child 0 with a Rigidbody and a ForkPalletController, or the following lines fail
        /// with an exception.
        /// </summary>
        private void Awake()
        {
            _readyToUpdate = false;

            _physicsFork = transform.GetChild(0);
            _forkRigidbody = _physicsFork.GetComponent<Rigidbody>();
            _initialRigidBodyPosition = _forkRigidbody.transform.localPosition;

            _palletController = _physicsFork.GetComponent<ForkPalletController>();
            _palletController.OnPalletIn += HandleOnPalletIn;
            _palletController.OnPalletOut += HandleOnPalletOut;
            _palletController.OnStopMovement += HandleOnStopMovement;
        }

        /// <summary>
        /// A normal with y 1 blocks lowering, y -1 blocks raising, and a zero normal clears both.
        /// </summary>
        void HandleOnStopMovement(GameObject go, Vector3 normal)
        {
            _stopMovementDown = normal.y > 0;
            _stopMovementUp = normal.y < 0;
        }

        void HandleOnPalletOut()
        {
            _palletIn = null;
        }

        void HandleOnPalletIn(GameObject gameObject)
        {
            _palletIn = gameObject;
        }
    }
}
