using TellaDor.Vehicles;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// A snow plough on the vehicle: its lift input (-1..1) raises or lowers it between minLift and
    /// maxLift (m) at up to liftSpeed m/s and each blade's turn input turns that blade, while the
    /// blade control is on and the hydraulics work; it counts as up from upShare of its range. Its
    /// blades cut the snow above the lift at the vehicle's forward speed (data bus), which pushes
    /// back with the drag of their section (Force, N); the snow's height is the ground's under the
    /// plough (the scene's IPhysicEnvironmentService, where the plough is injected). Its salt
    /// spreader is the one on it or below.
    /// Once the vehicle is ready it hands itself to the vehicle's salt spreader handlers and its
    /// hydraulics follow the vehicle's SnowPlowHydraulicFailure breakdown.
    /// </summary>
    public class SnowPlow : MonoBehaviour, ISnowPlow, IVehiclePhysicsReliant, IUserVehicleReliant
    {
        private const float SnowDensity = 300f;

        [SerializeField] private SnowPlowType type = SnowPlowType.Plow;
        [SerializeField] private float liftSpeed = 0.2f;
        [SerializeField] private float minLift;
        [SerializeField] private float maxLift = 0.5f;
        [SerializeField] private float upShare = 0.5f;
        [SerializeField] private float dragCoefficient = 1.2f;
        [SerializeField] private Blade leftBlade = new Blade { side = -1f, localBounds = new Bounds(new Vector3(-0.75f, 0.4f, 0f), new Vector3(1.5f, 0.8f, 0.3f)) };
        [SerializeField] private Blade rightBlade = new Blade { side = 1f };

        [Zenject.InjectOptional]
        private TellaDor.Services.IPhysicEnvironmentService physicEnvironment;

        private VehicleBase vehicle;
        private ISaltSpreader saltSpreader;
        private float liftInput;
        private float lift;
        private float snowHeight;
        private bool isInFloatingMode;
        private bool isHydraulicFailure;
        private bool bladeControlEnabled;

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            vehicle = vehiclebase;
        }

        public void SetUserVehicle(IUserVehicle userVehicle)
        {
            foreach (ISaltSpreaderHandler handler in userVehicle.GetComponentsInVehicle<ISaltSpreaderHandler>())
            {
                handler.Init(this);
            }
            if (userVehicle.BreakdownController != null)
            {
                userVehicle.BreakdownController.OnToggled += OnBreakdownToggled;
            }
        }

        private void OnBreakdownToggled(Breakdown.Breakdown breakdown)
        {
            if (breakdown.Id == Breakdown.Id.SnowPlowHydraulicFailure)
            {
                SetHydraulicFailure(breakdown.IsBrokenDown);
            }
        }

        public SnowPlowType Type { get { return type; } }

        public Vector3 Position { get { return transform.position; } }

        public Vector3 Forward { get { return transform.forward; } }

        public IBlade LeftBlade { get { return leftBlade; } }

        public IBlade RightBlade { get { return rightBlade; } }

        public float LiftInput { get { return liftInput; } }

        public float LiftPercentage { get { return LiftFromMinimum / Range; } }

        public float LiftSpeed { get { return liftSpeed; } }

        public float Lift { get { return lift; } }

        public float LiftFromMinimum { get { return lift - minLift; } }

        public float Range { get { return maxLift - minLift; } }

        public bool IsInFloatingMode { get { return isInFloatingMode; } }

        public float Force
        {
            get
            {
                float speed = Mathf.Max(0f, ForwardSpeed());
                return 0.5f * SnowDensity * dragCoefficient * (leftBlade.AffectedArea + rightBlade.AffectedArea) * speed * speed;
            }
        }

        public float DragCoefficient { get { return dragCoefficient; } }

        public ISaltSpreader SaltSpreader
        {
            get
            {
                if (saltSpreader == null)
                {
                    saltSpreader = GetComponentInChildren<ISaltSpreader>();
                }
                return saltSpreader;
            }
        }

        public bool IsHydraulicFailure { get { return isHydraulicFailure; } }

        public bool BladeControlEnabled { get { return bladeControlEnabled; } }

        public bool IsSnowPlowUp { get { return LiftPercentage >= upShare; } }

        public void SetFloatingMode(bool isInFloatingMode)
        {
            this.isInFloatingMode = isInFloatingMode;
        }

        public void SetSnowHeight(float snowHeight)
        {
            this.snowHeight = snowHeight;
        }

        public void SetLiftInput(float lift)
        {
            liftInput = Mathf.Clamp(lift, -1f, 1f);
        }

        public void SetTurnInput(float left, float right)
        {
            leftBlade.SetTurnInput(left);
            rightBlade.SetTurnInput(right);
        }

        public void SetHydraulicFailure(bool isFailure)
        {
            isHydraulicFailure = isFailure;
        }

        public void EnableBladeControl(bool bladeControlEnabled)
        {
            this.bladeControlEnabled = bladeControlEnabled;
        }

        private float ForwardSpeed()
        {
            return vehicle != null ? Utils.SpeedInMeterPerSecond(vehicle) : 0f;
        }

        private void Awake()
        {
            lift = minLift;
        }

        private void Update()
        {
            if (physicEnvironment != null)
            {
                SetSnowHeight(physicEnvironment.GetSnowHeight(transform.position));
            }
            bool controlled = bladeControlEnabled && !isHydraulicFailure;
            if (controlled)
            {
                lift = Mathf.Clamp(lift + liftInput * liftSpeed * Time.deltaTime, minLift, maxLift);
            }
            float speed = ForwardSpeed();
            leftBlade.Move(controlled, Time.deltaTime, lift, snowHeight, speed, transform);
            rightBlade.Move(controlled, Time.deltaTime, lift, snowHeight, speed, transform);
        }
    }
}
