/*
 * Sets up deformable terrain meshes and mining helpers for a scene and keeps them in sync over the
 * network, with behaviour split by simulator mode. In simulation mode InitializeInScene builds the
 * mesh controller as server, adds the cargo and dumper-spawner components, pools dumper vehicles
 * and wraps tagged scene objects. In instructor mode it builds the controller as client. The
 * server answers an initial-status request by streaming each tile's vertex heights and broadcasts
 * single tiles on NotifyMeshTileModified. The client requests that status and applies the heights
 * it receives.
 */
using System.Collections;
using System.Collections.Generic;
using TellaDor.Services.Network.Messages;
using TellaDor.SimulatorModes;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Networking;
using VehicleDynamics;
using Zenject;
using Assets.tellador.platform.DeformableMeshes;

namespace TellaDor.Services {
	/// <summary>
	/// The expected call order is InitializeInScene, which raises OnServiceReady after networking
	/// is wired, then FinalizeInScene, which disposes the components and unregisters the client
	/// handlers.
	/// </summary>
	public class MiningOperationsService : MonoService, IMiningOperationsService {

		public override event ServiceReady OnServiceReady;
		public override event ServiceInitializationFailed OnServiceFailed;
		public GameObject AdditionalNPCPiece;

		private DeformableMeshController _deformableMeshController;
		private SceneryCargoManager _cargoManager;
		private MiningCargoVehiclesManager _cargoVehiclesManager;
		private CargoDumperSpawnerManager _cargoDumperSpawner;

		/// <summary>
		/// Filled by the [Inject] method Inject and handed to the mesh controller during
		/// InitializeInScene.
		/// </summary>
		private DeformableMeshLODFactory _lodFactory;

		//Floats is the array of hight of each tile mesh vertices
		private Dictionary<int, float[,]> _deformableMeshesStatus;

		private DeformableMeshStatusData _deformableMeshStatusData;

		public DeformableMeshController DeformableMeshController {
			get { return _deformableMeshController; }
		}


		[Inject]
		DiContainer _container;
		[Inject]
		ITrafficService _trafficService;
		[Inject]
		VehicleDynamics.IVehicleService _vehicleService;
		[Inject]
		INetworkMessageService netService;		
		[Inject]
		TellaDor.SimulatorModes.ISimulatorModes simMode;		
		NetworkMessageID networkMessageId;
		NetworkMessageID networkMessageId2;
		public DeformableMeshController GetDeformableMeshController() {
			return this.DeformableMeshController;
		}

		public ISceneryCargoManager GetCargoManager() {
			return _cargoManager;
		}

		public CargoDumperSpawnerManager GetCargoDumperSpawnerManager() {
			return _cargoDumperSpawner;
		}

		public void InitializeInScene(IExerciseConfiguration exerciseConfiguration) {			

			// The controller is added in every mode because FinalizeInScene, the network handlers
			// and SendMeshesStatus all read it.
			_deformableMeshController = gameObject.AddComponent<DeformableMeshController>();

			// The two mode checks are independent: a mode that is both runs server and client
			// setup, and a mode that is neither gets a controller on which no Initialize method
			// was called.
			if (this.simMode.IsSimulationMode()) {


				this._deformableMeshesStatus = new Dictionary<int, float[,]>();
				this._deformableMeshStatusData = new DeformableMeshStatusData();

				_deformableMeshController.InitializeInServerMode(_container, _lodFactory);

				_cargoManager = gameObject.AddComponent<SceneryCargoManager>();
				// Components added at runtime are not injected by Zenject on their own, so each
				// one is injected explicitly before use.
				_container.Inject(_cargoManager);

				// Passing this lets the vehicle manager read AdditionalNPCPiece for each pooled
				// dumper.
				_cargoVehiclesManager = new MiningCargoVehiclesManager(_trafficService, this);

				_cargoDumperSpawner = gameObject.AddComponent<CargoDumperSpawnerManager>();
				_container.Inject(_cargoDumperSpawner);
				_cargoDumperSpawner.Initialize(this);

				InitializeDynamicSceneItems();
			}

			if (this.simMode.IsInstructorMode()) {
				_deformableMeshController.InitializeInClientMode(_container, _lodFactory);
			}

			InitNet();

			IsServiceReady = true;
			// Readiness is announced only after InitNet, so listeners see the message handlers
			// already registered.
			if (OnServiceReady != null) { OnServiceReady(this); }
		}

		public void FinalizeInScene() {

			// Requires InitializeInScene to have run, since the controller is disposed without a
			// null check, unlike the optional server-only components below.
			_deformableMeshController.Dispose();

			if (_cargoDumperSpawner != null) { _cargoDumperSpawner.Dispose(); }
			if (_cargoManager != null) { _cargoManager.Dispose(); }

			if (ObjectUtil.IsNotNull(this._deformableMeshesStatus)) {
				this._deformableMeshesStatus.Clear();
				this._deformableMeshesStatus = null;
			}
			NetDispose();

		}

		public void OnExerciseEndInScene() {

		}

		public TSTrafficAI SpawnCargoDumper(int laneindex) {
			return _cargoVehiclesManager.SpawnCargoDumper(laneindex);
		}

		[Inject]
		private void Inject(DeformableMeshLODFactory lodFactory) {
			_lodFactory = lodFactory;

		}


		private void SetDeformableMeshesStatus(DeformableMeshesStatusNetMessage deformableMeshesStatus) {
			// Drops messages that lack data or heights, and drops any tile index outside the
			// zone's mesh array; a zone id with no match is ignored as well.
			if (deformableMeshesStatus == null || deformableMeshesStatus.Data == null || deformableMeshesStatus.Data.HeightsArray == null) {
				return;
			}
			var zone = _deformableMeshController.DeformableMeshZones.Find(item => item.Id == deformableMeshesStatus.Data.ZoneId);
			if (ObjectUtil.IsNotNull(zone)) {
				int tileIndex = deformableMeshesStatus.Data.TileIndex;
				if (zone.ArrayMesh == null || tileIndex < 0 || tileIndex >= zone.ArrayMesh.Length) {
					return;
				}
				var mesh = zone.ArrayMesh[tileIndex];
				mesh.UpdateMeshByVertexArray(deformableMeshesStatus.Data.HeightsArray);
			}
		}

		/// <summary>
		/// Copies the y of each vertex in one tile into a flat array. For an unknown zone id it
		/// returns a record with ZoneId 0, TileIndex 0 and null heights, so the result is never
		/// null.
		/// </summary>
		private DeformableMeshStatusData GetDeformableMeshesStatus(int id, int tileindex) {
			var _meshStatusData = new DeformableMeshStatusData();
			var _zone = _deformableMeshController.DeformableMeshZones.Find(item => item.Id == id);

			if (_zone != null) {
				_meshStatusData.ZoneId = _zone.Id;
				_meshStatusData.TileIndex = tileindex;
				// tileindex must lie within the zone's ArrayMesh; it is not range-checked here.
				_meshStatusData.HeightsArray = new float[_zone.ArrayMesh[tileindex].vertices.Length];

				for (int v = 0; v < _zone.ArrayMesh[tileindex].vertices.Length; v++) {
					_meshStatusData.HeightsArray[v] = _zone.ArrayMesh[tileindex].vertices[v].y;										
				}



			}

			return _meshStatusData;
		}

		/// <summary>
		/// Runs once the last tile has been streamed, calling NetUpdatingMeshes on every zone.
		/// </summary>
		private void InitialStatusSent() {
			var _zones = _deformableMeshController.DeformableMeshZones;

			for (int i = 0; i < _zones.Count; i++) {
				_zones[i].NetUpdatingMeshes();
			}
		}

		private void InitializeDynamicSceneItems() {
			// Only objects whose MultiTag includes DynamicSceneElement get a DynamicSceneItem,
			// initialised with the vehicle service.
			var mtags = FindObjectsOfType<MultiTag>();
			foreach (var obj in mtags) {
				if (MultiTagUtils.HasTag(obj.gameObject, Tags.DynamicSceneElement)) {
					var dysElem = obj.gameObject.AddComponent<DynamicSceneItem>();
					dysElem.Init(_vehicleService);
				}
			}
		}

		private void InitNet() {
			if (this.simMode.IsSimulationMode()) {
				netService.RegisterServerMessageHandler(NetMessageType.DEFORMABLEMESH_INITIALSTATUS_REQUEST, InitialStatusRequested);				
			}
			if (simMode.IsInstructorMode()) {

				// The ids are kept so that NetDispose can unregister these two handlers.
				this.networkMessageId = 
				netService.RegisterClientMessageHandler<DeformableMeshesStatusNetMessage>(NetMessageType.DEFORMABLEMESH_INITIALSTATUS, InitialStatusReceived);
				this.networkMessageId2 =
				netService.RegisterClientMessageHandler<DeformableMeshesStatusNetMessage>(NetMessageType.DEFORMABLEMESH_TILEMODIFIED, TileModifiedReceived);				
				// The request is sent after both receivers are registered, so the replies have a
				// handler when they arrive.
				netService.ClientSendMessageToServer(NetMessageType.DEFORMABLEMESH_INITIALSTATUS_REQUEST, new EmptyNetMessage());

			}
		}

		private void NetDispose() {
			netService.UnRegisterClientMessageHandler(this.networkMessageId);
			netService.UnRegisterClientMessageHandler(this.networkMessageId2);
		}
		

		/// <summary>
		/// Initial and tile-modified messages carry the same payload and are applied the same way;
		/// a message of another type becomes null and is ignored.
		/// </summary>
		private void InitialStatusReceived(BaseNetMessage message) {
			DeformableMeshesStatusNetMessage _deformableMeshesStatus = message as DeformableMeshesStatusNetMessage;
			SetDeformableMeshesStatus(_deformableMeshesStatus);
		}

		private void TileModifiedReceived(BaseNetMessage message) {
			DeformableMeshesStatusNetMessage _deformableMeshesStatus = message as DeformableMeshesStatusNetMessage;
			SetDeformableMeshesStatus(_deformableMeshesStatus);
		}


		private void InitialStatusRequested(NetworkMessage netmsg) {
			// Runs as a coroutine so tiles go out over time instead of all in one frame.
			StartCoroutine(SendMeshesStatus(netmsg));
		}

		IEnumerator SendMeshesStatus(NetworkMessage netmsg) {
			// One message object is reused, with Data replaced before each send.
			DeformableMeshesStatusNetMessage _statusNetMessage = new DeformableMeshesStatusNetMessage();
			DeformableMeshStatusData _meshStatusData = new DeformableMeshStatusData();

			for (int i = 0; i < _deformableMeshController.DeformableMeshZones.Count; i++) {

				for (int j = 0; j < _deformableMeshController.DeformableMeshZones[i].ArrayMesh.Length; j++) {

					_meshStatusData = this.GetDeformableMeshesStatus(_deformableMeshController.DeformableMeshZones[i].Id, j);

					if (_meshStatusData != null) {
						_statusNetMessage.Data = _meshStatusData;
						netService.ServerSendMessageToClient(netmsg.conn, NetMessageType.DEFORMABLEMESH_INITIALSTATUS, _statusNetMessage);
					}
					// Waits half a second after every tile, so 2 zones of 16 tiles take about 16
					// seconds to stream.
					yield return new WaitForSeconds(0.5f);

				}

			}

			InitialStatusSent();


		}


		private void NotifyTileStatus(int zoneid, int tileindex) {
			DeformableMeshesStatusNetMessage _statusNetMessage = new DeformableMeshesStatusNetMessage();
			DeformableMeshStatusData _meshStatusData = new DeformableMeshStatusData();


			_meshStatusData = this.GetDeformableMeshesStatus(zoneid, tileindex);

			if (_meshStatusData != null) {
				_statusNetMessage.Data = _meshStatusData;
				// Goes to every other connection, unlike the initial status, which answers only
				// the requesting connection.
				netService.ServerSendMessageToOthers(NetMessageType.DEFORMABLEMESH_TILEMODIFIED, _statusNetMessage);
			}

		}

		public void NotifyMeshTileModified(int zoneid, int tileindex) {
			this.NotifyTileStatus(zoneid, tileindex);
		}


	}


	/// <summary>
	/// Keeps a pool of dumper vehicles. Three are requested at construction, hidden and parented
	/// under a CargoDumpers object, and handed out to lanes until the pool runs out.
	/// </summary>
	public class MiningCargoVehiclesManager {
		readonly ITrafficService _trafficService;
		SMKTrafficSpawner _spawner;
		IMiningOperationsService _miningOperationsService;
		GameObject _cargoDumpers;
		List<TSTrafficAI> _vehiclePool;

		MiningOperationsService _miningOS;

		const int CargoDumperLimit = 3;
		public MiningCargoVehiclesManager(ITrafficService trafficService, IMiningOperationsService miningOperationsService) {
			this._vehiclePool = new List<TSTrafficAI>();
			this._trafficService = trafficService;
			this._spawner = this._trafficService.TrafficSpawner;
			this._miningOperationsService = miningOperationsService;
			this._cargoDumpers = new GameObject("CargoDumpers");

			// The cast requires the concrete MiningOperationsService; any other implementation
			// throws InvalidCastException.
			this._miningOS = (MiningOperationsService)miningOperationsService;
			
			for (int i = 0; i < CargoDumperLimit; i++) {
				// The pool fills only as OnDumperCreated is called back for each request.
				this._trafficService.FactoryService.Create(VehicleFactory.TrafficVehicleInfo.Id.Dumper, OnDumperCreated);
			}			
		}

		private void OnDumperCreated(GameObject vehicle) {
			vehicle.SetActive(false);
			vehicle.transform.parent = this._cargoDumpers.transform;
			this._vehiclePool.Add(vehicle.GetComponent<TSTrafficAI>());
			// Each dumper gets its own copy of AdditionalNPCPiece as a child.
			var spawnedPiece = MonoBehaviour.Instantiate(_miningOS.AdditionalNPCPiece);
			spawnedPiece.transform.parent = vehicle.transform;
		}

		public TSTrafficAI SpawnCargoDumper(int laneindex) {
			// Takes the first pooled dumper and returns null when none is free, for example on a
			// fourth call before any dumper comes back.
			if (this._vehiclePool != null && this._vehiclePool.Count > 0) {
				var dumper = this._vehiclePool[0];
				this._trafficService.SpawnTrafficEntity(dumper, laneindex);
				this._vehiclePool.Remove(dumper);
				// The handler is attached on each spawn and detached when the dumper returns, so
				// it fires once per trip.
				dumper.DeadEndLaneReached += CarAiOnDeadEndLaneReached;
				return dumper;
			}
			return null;
		}


		/// <summary>
		/// Returns a dumper to the pool: it releases the dumper's reserved waypoints, disables it
		/// and parks it at the spawner's unused-cars position.
		/// </summary>
		private void CarAiOnDeadEndLaneReached(object sender) {
			var dumperCarAi = (TSTrafficAI)sender;
			dumperCarAi.fullStop = false;
			dumperCarAi.NavigateToWaypoints.UnreserveAll(true, false);
			dumperCarAi.Enable(false);
			dumperCarAi.gameObject.transform.position = this._spawner.unusedCarsPosition;
			this._vehiclePool.Add(dumperCarAi);
			dumperCarAi.DeadEndLaneReached -= this.CarAiOnDeadEndLaneReached;
		}

	}
}
