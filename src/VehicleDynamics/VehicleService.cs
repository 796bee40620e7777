/*
 * Builds the user's motor vehicle and its chain of trailers from the factory service, reports
 * readiness once every part is ready, and moves them all together on spawn. Once ready, it joins
 * the network. It swaps vehicle info with the other side to find the remote vehicle and its static
 * info, shares the net ids of its transform syncs, and sends their transforms by hand every 0.1
 * seconds. Physics-change messages freeze or free all local vehicles. InitializeInScene must run
 * first, and FinalizeInScene disposes the vehicles and unregisters the handlers.
 */
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.Vehicles;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using VehicleDatabase;
using VehicleFactory;
using Zenject;

namespace VehicleDynamics
{
  public class VehicleService : MonoService, IVehicleService
  {
    private UserVehicleHelper staticInfo;
    public UserVehicleHelper StaticInfo { get { return staticInfo; } private set { staticInfo = value; } }
    public event Action OnRemoteVehicle;
    public UserVehicleHelper RemoteStaticInfo { get; private set; }

    [Inject]
    private INetworkService netService;

    [Inject]
    private INetworkMessageService netMessageService;

    [Inject]
    private IVehicleDatabaseService databaseService;

    [Inject]
    private TellaDor.ZMS.IEventHUB eventHub;

    private GameObject remoteMotorVehicle;
    private NetworkInstanceId currentRemoteMotorVehicle;
    private RemoteVehicleHelper remoteMotorVehicleHelper;
    public IRemoteVehicleHelper RemoteMotorVehicle { get { return remoteMotorVehicleHelper; } }

    /// <summary>
    /// Runs as a ready observer, so the motor vehicle and StaticInfo that SendMotorVehicle uses
    /// already exist before the first message goes out.
    /// </summary>
    private void NetInitialize()
    {
      VehicleInfoInitialize();
      VehicleSyncInitialize();
      PhysicsChangeInitialize();
    }

    /// <summary>
    /// Unregisters the three client handlers and stops every coroutine on this component, including
    /// the manual sync and interpolation loops.
    /// </summary>
    private void NetFinalize()
    {
      VehicleInfoFinalize();
      VehicleSyncFinalize();
      netMessageService.UnRegisterClientMessageHandler(physicsChangeMessage);
      StopAllCoroutines();
    }

    /// <summary>
    /// True when t is the remote vehicle's root or any transform below it. False until a remote
    /// vehicle has been found.
    /// </summary>
    public bool IsRemoteVehicle(Transform t)
    {
      if (remoteMotorVehicle == null)
        return false;
      return remoteMotorVehicle.GetComponentsInChildren<Transform>().Any(rt => rt == t);
    }


    private NetworkMessageID vehicleInfoMessage;

    private void VehicleInfoInitialize()
    {
      // The handler is registered and the server is told to relay the message to the others before
      // the first send, so a reply can be handled.
      vehicleInfoMessage = netMessageService.RegisterClientMessageHandler<MotorVehicleInitNetMessage>(NetMessageType.VEHICLE_INFO, OnVehicleInfo);
      netMessageService.RegisterServerBroadcastOthers<MotorVehicleInitNetMessage>(NetMessageType.VEHICLE_INFO);
      SendMotorVehicle();
    }

    private void VehicleInfoFinalize()
    {
      netMessageService.UnRegisterClientMessageHandler(vehicleInfoMessage);
    }

    private void SendMotorVehicle()
    {
      var netId = motorVehicle.GetComponentInVehicle<NetworkIdentity>();
      // Announces this vehicle by its network id and menu key. The receiver resolves the key in
      // its own database.
      netMessageService.ClientSendMessageToServer(NetMessageType.VEHICLE_INFO, new MotorVehicleInitNetMessage(netId.netId, StaticInfo.MenuKey));
    }

    private void OnVehicleInfo(BaseNetMessage netMsg)
    {
      var msg = netMsg as MotorVehicleInitNetMessage;
      // Ignores a repeated message for the remote vehicle already known, which stops the info
      // exchange from echoing forever; none is known while the id is empty.
      if (!currentRemoteMotorVehicle.IsEmpty() && currentRemoteMotorVehicle == msg.InstanceId)
        return;

      remoteMotorVehicle = ClientScene.FindLocalObject(msg.InstanceId);
      // If the object has not arrived locally, no id is stored, so a later message with the same
      // id is processed again.
      if (remoteMotorVehicle != null)
      {
        currentRemoteMotorVehicle = msg.InstanceId;
        remoteMotorVehicleHelper = new RemoteVehicleHelper(remoteMotorVehicle.transform);
        RemoteStaticInfo = databaseService.GetByMenuKey(msg.MenuKey);
        if (OnRemoteVehicle != null)
          OnRemoteVehicle();
      }
      // Replies with this vehicle's info for every message that is not a repeat, so each side ends
      // up knowing the other's vehicle.
      SendMotorVehicle();
    }

    private NetworkMessageID physicsChangeMessage;

    /// <summary>
    /// The instructor's physics buttons (PI_PHYSICS_CHANGE, relayed by the host) freeze and free
    /// the vehicles of this station.
    /// </summary>
    private void PhysicsChangeInitialize()
    {
      physicsChangeMessage = netMessageService.RegisterClientMessageHandler<PIPhysicsChangeNetMessage>(NetMessageType.PI_PHYSICS_CHANGE, OnPhysicsChange);
      netMessageService.RegisterServerBroadcastOthers<PIPhysicsChangeNetMessage>(NetMessageType.PI_PHYSICS_CHANGE);
    }

    private void OnPhysicsChange(BaseNetMessage message)
    {
      // Only vehicles whose state differs from nextStatus are toggled, so a repeated message
      // changes nothing.
      bool enable = ((PIPhysicsChangeNetMessage)message).nextStatus;
      foreach (var vehicle in vehicles.Where(vehicle => vehicle.PhysicsEnabled != enable))
      {
        if (enable)
          vehicle.EnablePhysics();
        else
          vehicle.DisablePhysics();
      }
    }

    private NetworkMessageID vehicleSyncsMessage;
    /// <summary>
    /// Holds the local syncs of the motor vehicle and trailers. remoteTransformSyncs holds the
    /// other side's syncs, found from its net ids.
    /// </summary>
    private List<TransformSync> vehicleTransformSyncs;
    private List<TransformSync> remoteTransformSyncs;

    private void VehicleSyncInitialize()
    {
      vehicleSyncsMessage = netMessageService.RegisterClientMessageHandler<MultipleNetIdentityNetMessage>(NetMessageType.VEHICLE_TRANSFORM_SYNCS, OnOtherSyncs);
      netMessageService.RegisterServerBroadcastOthers<MultipleNetIdentityNetMessage>(NetMessageType.VEHICLE_TRANSFORM_SYNCS);
      // The syncs must be gathered before their ids are sent and before manual sync switches off
      // their automatic sending.
      LoadTransformSyncs();
      SendTransformSyncs();
      InitManualTransformSync();
    }

    private void VehicleSyncFinalize()
    {
      netMessageService.UnRegisterClientMessageHandler(vehicleSyncsMessage);
      OnCompletedSpawn -= SendRespawnToInterpolation; 
      StopAllCoroutines();
      remoteTransformSyncs = null;
      // Destroys the TransformSync components themselves and skips any that are already destroyed.
      if (vehicleTransformSyncs != null)
      {
        foreach (TransformSync transformSync in vehicleTransformSyncs)
        {
          if (transformSync != null)
            Destroy(transformSync);
        }
        vehicleTransformSyncs.Clear();
        vehicleTransformSyncs = null;
      }
    }

    private void LoadTransformSyncs()
    {
      vehicleTransformSyncs = new List<TransformSync>();
      // The motor vehicle's syncs come first, then each trailer's syncs in chain order.
      vehicleTransformSyncs.AddRange(MainVehicle.GetComponentsInVehicle<TransformSync>());
      if (HasTrailers)
      {
        foreach (var IUserVehicle in Trailers)
        {
          vehicleTransformSyncs.AddRange(IUserVehicle.GetComponentsInVehicle<TransformSync>());
        }
      }
    }

    /// <summary>
    /// The syncs the network has spawned (on the host, once the scene's objects are spawned); a
    /// vehicle the network never spawned (the instructor's own) has none to share.
    /// </summary>
    private IEnumerable<TransformSync> SpawnedTransformSyncs()
    {
      return vehicleTransformSyncs.Where(sync => !sync.netId.IsEmpty());
    }

    private void SendTransformSyncs()
    {
      netMessageService.ClientSendMessageToServer(NetMessageType.VEHICLE_TRANSFORM_SYNCS, new MultipleNetIdentityNetMessage(SpawnedTransformSyncs().Select(sync => sync.netId).ToList()));
    }

    private void OnOtherSyncs(BaseNetMessage message)
    {
      var netMsg = message as MultipleNetIdentityNetMessage;
      // The list is rebuilt only when none exists yet or the count changes. A message with the
      // same count keeps the existing list; a sync whose object has not arrived yet is left out,
      // so the next message builds the list again.
      if (remoteTransformSyncs == null || netMsg.instancesId.Count != remoteTransformSyncs.Count)
      {
        remoteTransformSyncs = new List<TransformSync>();
        foreach (var insId in netMsg.instancesId)
        {
          GameObject remote = ClientScene.FindLocalObject(insId);
          if (remote != null)
            remoteTransformSyncs.Add(remote.GetComponent<TransformSync>());
        }

        // Answers with its own ids so the sender can build its list too. The other side rebuilds
        // only when the count changes, so the exchange stops once both counts settle.
        SendTransformSyncs();

        if (transformCoroutine != null)
          StopCoroutine(transformCoroutine);

        // Restarted rather than added, so only one interpolation loop runs at a time.
        transformCoroutine = StartCoroutine(SynchronizeTransformInterpolation());
      }
    }
    
    private Coroutine transformCoroutine;

    private void InitManualTransformSync()
    {
      foreach (var transformSync in vehicleTransformSyncs)
      {
        // Automatic sending is switched off, and DoManualTransformSync sends every spawned sync
        // with one shared time stamp instead.
        transformSync.StopAutomaticSync();
      }
      StartCoroutine(DoManualTransformSync());
      OnCompletedSpawn += SendRespawnToInterpolation;
    }

    /// <summary>
    /// Counts how many more send ticks still carry the respawn flag.
    /// </summary>
    private int respawned = 0;
    private void SendRespawnToInterpolation()
    {
      // With 4, the send ticks run at 4, 3, 2 and 1, so four sends, about 0.4 seconds, carry the
      // flag before the counter reaches 0.
      respawned = 4;
    }

    private IEnumerator DoManualTransformSync()
    {
      var sendInterval = new WaitForSeconds(0.1f);
      while (true)
      {
        // While disconnected, it waits without sending and without counting down respawned.
        if (netService.IsConnected() == false)
        {
          yield return sendInterval;
          continue;
        }
          
        var timeStamp = Time.timeSinceLevelLoad;
        foreach (var transformSync in SpawnedTransformSyncs())
        {
          transformSync.SendTransforms(timeStamp, respawned > 0);
        }
        // Floored at zero, so the flag stays off until the next completed spawn.
        respawned--;
        if (respawned < 0)
          respawned = 0;
        yield return sendInterval;
      }
    }

    private IEnumerator SynchronizeTransformInterpolation()
    {
      WaitForSeconds seconds = new WaitForSeconds(0.1f);
      while (true)
      {
        yield return seconds;
        // At least two remote syncs are needed before there is anything to align.
        if (remoteTransformSyncs == null || remoteTransformSyncs.Count <= 1)
          continue;

        // Copies the first remote sync's time onto all the others, so every remote part
        // interpolates to the same moment.
        var currentSyncTime = remoteTransformSyncs[0].SyncTime;
        for (int i = remoteTransformSyncs.Count - 1; i > 0 ; i--)
        {
          remoteTransformSyncs[i].SyncTime = currentSyncTime;
        } 
      }
    }

    public event Action OnStartSpawn;
    public event Action OnCompletedSpawn;

    [Inject]
    private ISpawnPointService spawnPointService;
    [Inject]
    private ICoroutineService coroutineService;
    [Inject] private IVehicleFactoryService vehicleFactoryService;

    [DefaultValue(false)]
    public bool IsSpawning
    {
      get;
      private set;
    }

    public override event ServiceReady OnServiceReady;
    public override event ServiceInitializationFailed OnServiceFailed;
    readonly string logTag = "User Vehicle";
    private int trailerCount;
    private BaseUserVehicle motorVehicle;
    public IUserVehicle MainVehicle { get { return motorVehicle; } }
    private IUserVehicle[] trailers;
    public IUserVehicle[] Trailers { get { return trailers; } }
    /// <summary>
    /// vehicles holds the motor vehicle first and then the trailers in chain order, so this is the
    /// last trailer, or the motor vehicle when there are no trailers.
    /// </summary>
    public IUserVehicle LastVehicle { get { return vehicles.Last(); } }
    public bool HasTrailers { get; private set; }

    private List<BaseUserVehicle> vehicles;
    private List<Action> vehicleReadyObservers;

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
      // When CheckInstance returns true, it reports CODE_SERVICES_INSTANCED_TWICE and builds
      // nothing.
      if(CheckInstance())
      {
        if(OnServiceFailed != null)
        {
          OnServiceFailed(this, ErrorCodes.GROUP_SERVICES, ErrorCodes.CODE_SERVICES_INSTANCED_TWICE,
            string.Format("Service {0} has been instanced twice", ServiceName));
        }
        return;
      }

      // StaticInfo comes from the factory service and must be set before NetInitialize sends its
      // menu key.
      StaticInfo = vehicleFactoryService.UserVehicleStaticInfo;
      CreateMainVehicle();
      CreateTrailers();

      // Queued before any vehicle starts, while the service is not ready, so networking begins
      // only after every vehicle reports ready.
      SubscribeVehicleReady(NetInitialize);
      vehicles.ForEach(vehicle =>
      {
        // Each vehicle calls NotifyReady, and only a call that finds every part ready completes
        // readiness.
        vehicle.Initialize(NotifyReady);
      });
    }

    public void OnExerciseEndInScene()
    {
      // Cleared so that later SubscribeVehicleReady calls queue their callbacks instead of running
      // them at once.
      IsServiceReady = false;
    }
    
    public void FinalizeInScene()
    {
      vehicles.ForEach(vehicle =>
      {
        vehicle.Dispose();
      });
      NetFinalize();
    }

    private void CreateMainVehicle()
    {
      vehicles = new List<BaseUserVehicle>();
      //Main Vehicle
      var motorVehicleRoot = vehicleFactoryService.MotorVehicleFactory.InstantiateRoot();
      // The motor vehicle heads the chain, so both the previous vehicle and the previous factory
      // are null.
      motorVehicleRoot.Create(transform, vehicleFactoryService.MotorVehicleFactory, null, null);
      vehicles.Add(motorVehicleRoot);
      motorVehicle = motorVehicleRoot;
    }

    private void CreateTrailers()
    {
      trailerCount = vehicleFactoryService.TrailerFactories.Count;
      HasTrailers = trailerCount > 0;

      trailers = new IUserVehicle[trailerCount];
      for(int i = 0; i < trailers.Length; i++)
      {
        VehicleFactory.VehicleFactory lastVehicleFactory;
        BaseUserVehicle lastVehicle;
        // With two trailer factories, trailer 0 is attached to the motor vehicle with the motor
        // factory, and trailer 1 to trailer 0 with TrailerFactories[0].
        if(i == 0)
        {
          lastVehicleFactory = vehicleFactoryService.MotorVehicleFactory;
          lastVehicle = motorVehicle;
        }
        else
        {
          lastVehicleFactory = vehicleFactoryService.TrailerFactories[i - 1];
          lastVehicle = (BaseUserVehicle)trailers[i - 1];
        }

        var trailerFactory = vehicleFactoryService.TrailerFactories[i];
        var trailer = trailerFactory.InstantiateRoot();
        trailer.Create(transform, trailerFactory, lastVehicle, lastVehicleFactory);
        trailers[i] = trailer;
        vehicles.Add(trailer);
      }
    }

    public void SubscribeVehicleReady(Action callback)
    {
      // A null callback is dropped. When the service is already ready, the callback runs at once
      // and is not stored.
      if(callback == null)
        return;

      if(IsServiceReady)
        callback();
      else
      {
        if(vehicleReadyObservers == null)
          vehicleReadyObservers = new List<Action>();
        vehicleReadyObservers.Add(callback);
      }
    }

    private void NotifyReady()
    {
      if(IsVehicleServiceReady())
      {
        IsServiceReady = true;

        // Observers run and are cleared before OnServiceReady and the event hub publish, so
        // NetInitialize has already run when those listeners hear of it.
        foreach(var observer in vehicleReadyObservers)
        {
          observer();
        }
        vehicleReadyObservers.Clear();
        if(OnServiceReady != null)
          OnServiceReady(this);
        eventHub.Publish<IVehicleService>(this);
        logger.Log(logTag, "User Vehicle loaded");
      }
    }

    private bool IsVehicleServiceReady()
    {
      bool trailersCreated = trailers.Length == trailerCount;
      if(trailersCreated)
      {
        // Ready only when every trailer and then the motor vehicle report IsReady.
        bool trailersReady = trailers.All(trailer => trailer.IsReady);
        if(trailersReady)
          return MainVehicle.IsReady;
      }
      return false;
    }

    public IUserVehicle GetUserVehicleWithChild(Transform t)
    {
      // Returns null when t belongs to none of the local vehicles.
      return vehicles.FirstOrDefault(vehicle => vehicle.IsChild(t));
    }

    public void Spawn()
    {
      // Does nothing when the spawn point service gives no default spawn point.
      var spawnPointDescriptor = spawnPointService.GetSpawnPointDefault();
      if (spawnPointDescriptor != null)
      {
        Spawn(spawnPointDescriptor.CalculatedSpawnPoint, spawnPointDescriptor.CalculatedSpawnRotation);
      }
    }

    public void Spawn(Transform t)
    {
      Spawn(t.position, t.rotation);
    }

    public void Spawn(Vector3 position, Quaternion rotation)
    {
      IsSpawning = true;
      if(OnStartSpawn != null)
        OnStartSpawn();

      StartCoroutine(Respawn(position, rotation));
    }

    private IEnumerator Respawn(Vector3 position, Quaternion rotation)
    {
      // Waiting for a fixed update places the moves between physics steps. Physics is off while
      // every part is placed and turned back on one step later.
      yield return new WaitForFixedUpdate();
      vehicles.ForEach(vehicle =>
      {
        vehicle.DisablePhysics();
      });
      vehicles.ForEach(vehicle =>
      {
        vehicle.SetPosition(position, rotation);
      });
      yield return new WaitForFixedUpdate();
      vehicles.ForEach(vehicle =>
      {
        vehicle.EnablePhysics();
      });
      // Waits for each vehicle in turn until its physics is on. OnCompletedSpawn then sets
      // respawned through SendRespawnToInterpolation, and IsSpawning is cleared last.
      foreach (var vehicle in vehicles)
      {
        yield return new WaitUntil(() => vehicle.PhysicsEnabled);
      }
      if(OnCompletedSpawn != null)
        OnCompletedSpawn();
      IsSpawning = false;
    }

    public IEnumerator<IUserVehicle> GetEnumerator()
    {
      // Enumerates the motor vehicle first, then the trailers in chain order.
      return vehicles.Cast<IUserVehicle>().GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
}
