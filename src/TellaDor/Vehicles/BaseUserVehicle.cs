using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Perception;
using UnityEngine;
using D = VehicleDynamics;
using B = VehicleDynamics.Breakdown;

namespace TellaDor.Vehicles {
  /// <summary>
  /// The root of one part of the user vehicle (the motor vehicle or a trailer). Create hangs the
  /// physics and 3D model pieces from it, the minimap item of the root following the physics piece
  /// (the body the physics moves), which the root follows each frame; a trailer is hitched behind
  /// the part before it, joining that part's rear joint with its own front joint. Initialize waits
  /// for the dynamics, hands the vehicle to the components that rely on it and then reports ready.
  /// </summary>
  public class BaseUserVehicle : MonoBehaviour, IUserVehicle {

    protected readonly string logTag = "User Vehicle";
    protected Log.IExtendedLogger logger = Log.LogManager.Instance.GetLogger();

    private BaseUserVehicle lastVehicle;
    private Rigidbody[] rigidbodies = new Rigidbody[0];
    private bool[] kinematicBeforeDisable;
    private Coroutine readyCoroutine;
    private readonly List<IUserVehicleBehaviour> behaviours = new List<IUserVehicleBehaviour>();
    private WindshieldManager windshield;

    public int Id { get; private set; }
    public bool IsReady { get; private set; }
    public bool PhysicsEnabled { get; private set; }
    public GameObject Physics { get; private set; }
    public GameObject Model3D { get; private set; }

    public IVehiclePerceptionController PerceptionController { get { return GetComponentInVehicle<IVehiclePerceptionController>(); } }
    public B.IBreakdownController BreakdownController { get { return GetComponentInVehicle<B.IBreakdownController>(); } }
    public D.IVehicle Dynamics { get { return GetComponentInVehicle<D.IVehicle>(); } }

    /// <summary>
    /// lastVehicle is the part this one is hitched behind (null for the motor vehicle).
    /// </summary>
    public void Create(Transform parent, VehicleFactory.VehicleFactory factory, BaseUserVehicle lastVehicle, VehicleFactory.VehicleFactory lastVehicleFactory) {
      Id = factory.Id;
      this.lastVehicle = lastVehicle;
      transform.SetParent(parent, false);
      Physics = factory.InstantiatePhysics();
      AddChild(Physics.transform);
      Model3D = factory.InstantiateModel3D();
      AddChild(Model3D.transform);
      rigidbodies = GetComponentsInVehicle<Rigidbody>();
      var minimapItem = GetComponent<minimap.MinimapItem>();
      if (minimapItem != null)
        minimapItem.Target = Physics.transform;
      PhysicsEnabled = true;
      if (lastVehicle != null)
        HitchBehind(lastVehicle);
    }

    /// <summary>
    /// onReady runs once the dynamics are ready and every IUserVehicleReliant of the vehicle has it.
    /// </summary>
    public void Initialize(Action onReady) {
      var dynamics = Dynamics;
      if (dynamics == null) {
        logger.LogError(logTag, string.Format("Vehicle {0} has no dynamics", Id));
        return;
      }
      dynamics.SetVehiclePhysics(GetComponentInVehicle<VehiclePhysics.VehicleBase>());
      readyCoroutine = StartCoroutine(WaitForDynamics(dynamics, onReady));
    }

    private IEnumerator WaitForDynamics(D.IVehicle dynamics, Action onReady) {
      yield return new WaitUntil(dynamics.IsReady);
      foreach (var reliant in GetComponentsInVehicle<IUserVehicleReliant>())
        reliant.SetUserVehicle(this);
      CreateBehaviours(dynamics);
      IsReady = true;
      logger.Log(logTag, string.Format("Vehicle {0} ready", Id));
      onReady();
    }

    /// <summary>
    /// The model's moving parts that the vehicle has, each driven every frame by its handler from
    /// the dynamics: handlebar, rider's lean, motorbike wheels and suspension, dumper, excavator,
    /// forklift and snow plough blade; and its windshield, under the weather and the glass failures
    /// (its glass, the model's shared material, first set as the failures stand now).
    /// </summary>
    private void CreateBehaviours(D.IVehicle dynamics) {
      windshield = GetComponentInVehicle<WindshieldManager>();
      if (windshield != null) {
        windshield.Init(Model3D);
        foreach (var breakdown in BreakdownController.GetBrokendowns())
          SetGlassState(breakdown);
        BreakdownController.OnToggled += SetGlassState;
      }
      var handlebar = GetComponentInVehicle<HandlebarDescriptor>();
      if (handlebar != null)
        behaviours.Add(new D.HandlebarHandler(dynamics.GetInteriorComponent<D.IVehicleInput>(), handlebar));
      var bodyLean = GetComponentInVehicle<BodyLeanDescriptor>();
      if (bodyLean != null)
        behaviours.Add(new D.BodyLeanHandler(dynamics.GetInteriorComponent<D.IMotorcycleLean>(), bodyLean, dynamics.GetInteriorComponent<D.IFallOff>()));
      var motorbikeWheels = GetComponentInVehicle<MotorbikeWheelDescriptor>();
      if (motorbikeWheels != null)
        behaviours.Add(new D.MotorcycleWheelHandler(dynamics.Wheels, motorbikeWheels));
      var suspension = GetComponentInVehicle<AnimationSuspensionDescriptor>();
      if (suspension != null && motorbikeWheels != null)
        behaviours.Add(new D.AnimationSuspensionHandler(dynamics.Wheels, motorbikeWheels, suspension, BreakdownController));
      var dumper = GetComponentInVehicle<DumperDescriptor>();
      if (dumper != null)
        behaviours.Add(new D.DumperAnimationHandler(dynamics.GetInteriorComponent<D.IDumper>(), dumper));
      var excavator = GetComponentInVehicle<ExcavatorDescriptor>();
      if (excavator != null)
        behaviours.Add(new D.ExcavatorAnimationHandler(dynamics.GetInteriorComponent<D.IExcavator>(), excavator));
      var wheelLoader = GetComponentInVehicle<WheelLoaderDescriptor>();
      if (wheelLoader != null)
        behaviours.Add(new D.WheelLoaderAnimationHandler(dynamics.GetInteriorComponent<D.IWheelLoader>(), wheelLoader));
      var forklift = GetComponentInVehicle<ForkliftDescriptor>();
      if (forklift != null)
        behaviours.Add(new D.ForkliftAnimationHandler(dynamics.GetInteriorComponent<D.IFork>(), forklift));
      var snowPlow = GetComponentInVehicle<SnowPlowDescriptor>();
      if (snowPlow != null)
        behaviours.Add(new D.SnowPlowAnimationHandler(dynamics.GetInteriorComponent<D.ISnowPlow>(), snowPlow));
    }

    /// <summary>
    /// Broken glass breaks the windshield and its repair mends it; dirty glass muds it and its
    /// repair cleans it.
    /// </summary>
    private void SetGlassState(B.Breakdown breakdown) {
      if (breakdown.Id == B.Id.GlassBroken)
        windshield.SetInteriorGlassState(breakdown.IsBrokenDown ? GLASS_STATE.BROKEN : GLASS_STATE.NORMAL);
      else if (breakdown.Id == B.Id.DiryGlass)
        windshield.SetInteriorGlassState(breakdown.IsBrokenDown ? GLASS_STATE.MUD : GLASS_STATE.CLEAN);
    }

    /// <summary>
    /// The physics moves the body, the physics piece: the root takes the body's pose, so the model
    /// and the root's components follow it, and the piece goes back to the root's origin.
    /// </summary>
    private void Update() {
      if (Physics != null) {
        transform.SetPositionAndRotation(Physics.transform.position, Physics.transform.rotation);
        Physics.transform.localPosition = Vector3.zero;
        Physics.transform.localRotation = Quaternion.identity;
      }
      if (IsReady)
        foreach (var behaviour in behaviours)
          behaviour.Update();
    }

    public void Dispose() {
      if (readyCoroutine != null)
        StopCoroutine(readyCoroutine);
      if (windshield != null)
        windshield.Dispose();
      IsReady = false;
      Destroy(gameObject);
    }

    public void AddChild(Transform t) {
      TransformUtils.AddChildAndResetItsLocalPositionAndRotation(transform, t);
    }

    public T GetComponentInVehicle<T>() {
      return GetComponentInChildren<T>();
    }

    public T[] GetComponentsInVehicle<T>() {
      return GetComponentsInChildren<T>();
    }

    public bool IsChild(Transform t) {
      return t != null && t.IsChildOf(transform);
    }

    /// <summary>
    /// The rigidbodies become kinematic; EnablePhysics gives each back the state it had.
    /// </summary>
    public void DisablePhysics() {
      PhysicsEnabled = false;
      kinematicBeforeDisable = rigidbodies.Select(body => body.isKinematic).ToArray();
      foreach (var body in rigidbodies)
        body.isKinematic = true;
    }

    public void EnablePhysics() {
      for (int i = 0; i < rigidbodies.Length; i++) {
        rigidbodies[i].isKinematic = kinematicBeforeDisable != null && kinematicBeforeDisable[i];
        rigidbodies[i].velocity = Vector3.zero;
      }
      PhysicsEnabled = true;
    }

    /// <summary>
    /// The pieces go back onto the root, from which the physics moved the body; then the motor
    /// vehicle moves to the pose and a trailer, moved after the part before it, is hitched behind
    /// that part again.
    /// </summary>
    public void SetPosition(Vector3 position, Quaternion rotation) {
      AddChild(Physics.transform);
      AddChild(Model3D.transform);
      if (lastVehicle != null) {
        HitchBehind(lastVehicle);
        return;
      }
      transform.SetPositionAndRotation(position, rotation);
    }

    private void HitchBehind(BaseUserVehicle vehicle) {
      transform.rotation = vehicle.transform.rotation;
      var rearJoint = vehicle.GetJoint(JointDescriptor.Position.Behind);
      var frontJoint = GetJoint(JointDescriptor.Position.Front);
      if (rearJoint == null || frontJoint == null) {
        logger.LogError(logTag, string.Format("Vehicle {0} cannot be hitched behind vehicle {1}: a joint is missing", Id, vehicle.Id));
        transform.position = vehicle.transform.position;
        return;
      }
      transform.position += rearJoint.jointPosition.position - frontJoint.jointPosition.position;
    }

    private JointDescriptor GetJoint(JointDescriptor.Position position) {
      return GetComponentsInVehicle<JointDescriptor>().FirstOrDefault(joint => joint.pos == position);
    }
  }
}
