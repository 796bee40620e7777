/*
 * Moves and spins a visual wheel mesh to follow a Unity WheelCollider. Initialize must run first.
 * It enables the collider, finds the parent Rigidbody and car script, and records the mesh's rest
 * position. It also turns this component off when the car uses super simple physics. After that,
 * each SMKUpdate moves the mesh up or down by the suspension travel, turns it to the collider's
 * steer angle, and advances a roll angle from the collider's rpm.
 */
using UnityEngine;
namespace Assets.platform.traffic.Core.iTS.Simple_Car_Physics.Scripts
{
    /// <summary>
    /// class to script the wheel, basically activate the wheel collider, disable the wheel if vehicle physics are
    /// super simple, and give movement visuals
    /// </summary>
    public class JALTALORTrafficSimpleCar_Wheel : SMKBehaviour
    {
        private Rigidbody _vehicleRigidbody;
        [SerializeField]
        Transform _visualWheelTransform;
        private WheelCollider _wheelCollider;
        private JALTALORTrafficSimpleCar _simpleCarScript;
        private float _suspensionTravel;
        private float RotationValue;
        Vector3 _visualTransformInitialPosition;
        float _antiRollBarForce;
        float _compression = 0;
        bool _initialized = false;

        #region properties
        public float AntiRollBarForce { get => _antiRollBarForce; set => _antiRollBarForce = value; }
        public float Compression
        {
            get => _compression;
        }

        public Transform VisualWheelTransform { get => _visualWheelTransform; set => _visualWheelTransform = value; }
        #endregion

        public override void SMKOnDisable()
        {
        }

        protected override void SMKAwake()
        {
        }



        public override void SMKUpdate()
        {
            WheelHit carHit;
            float carGroundDistance = 0;
            if (_initialized)
            {
                bool carGrounded = _wheelCollider.GetGroundHit(out carHit);
                if (carGrounded)
                {
                    // Fraction of the suspension that is compressed. Take a wheel centre 0.6 above
                    // the hit point, a radius of 0.4 and a travel of 0.3. Then (0.6 - 0.4) / 0.3 =
                    // 0.67 of the travel is extended, so the value is 1 - 0.67 = 0.33.
                    carGroundDistance = 1.0f - ((Vector3.Dot((transform.position - carHit.point), Vector3.up) - _wheelCollider.radius) / _wheelCollider.suspensionDistance);
                }
                else
                {
                    carGroundDistance = _wheelCollider.suspensionDistance;
                }

                // (value - 1) * travel moves the mesh down from its rest position by the current
                // extension. With the numbers above, (0.33 - 1) * 0.3 = -0.2.
                VisualWheelTransform.localPosition = _visualTransformInitialPosition + Vector3.up * (carGroundDistance - 1) * _wheelCollider.suspensionDistance;
                VisualWheelTransform.rotation = transform.rotation * Quaternion.Euler(RotationValue, _wheelCollider.steerAngle, 0);

                // rpm * 6 converts revolutions per minute into degrees per second. At 100 rpm and
                // a 0.02 s frame, the wheel turns 12 degrees.
                RotationValue = RotationValue + _wheelCollider.rpm * 6 * Time.deltaTime;
            }
        }

        /// <summary>
        /// Must be called before SMKUpdate has any effect. It enables the collider and stores
        /// the wheel's rest position.
        /// </summary>
        public void Initialize()
        {
            _vehicleRigidbody = transform.GetComponentInParent<Rigidbody>();
            _wheelCollider = GetComponent<WheelCollider>();
            _wheelCollider.enabled = true;

            _simpleCarScript = transform.GetComponentInParent<JALTALORTrafficSimpleCar>();

            // Wheels suspension travel in meters.        
            _suspensionTravel = _wheelCollider.suspensionDistance;
            
            _visualTransformInitialPosition = VisualWheelTransform.localPosition;

            if (_simpleCarScript != null && _simpleCarScript.superSimplePhysics)
                this.enabled = false;
            _initialized = true;
        }
    }
}
