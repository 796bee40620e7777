using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services
{
	/// <summary>
	/// Scene service for the user vehicle's spawn points. The scene's zones register at
	/// initialisation, their points snapped to the ground. Spawn point n (1 to 8, as the exercise's
	/// SPAWN_POINT and the respawn buttons give it) is the first point of the zones with that index
	/// that lets the exercise's vehicle spawn. Once its zones are registered and the vehicle is
	/// ready, the vehicle goes to the exercise's point.
	/// </summary>
	public class SpawnPointService : MonoService, ISpawnPointService
	{
		[Inject]
		private IVehicleService vehicleService;

		[Inject]
		private IContextService contextService;

		[Inject]
		private INetworkMessageService netMessageService;

		private readonly List<SpawnZoneDescriptor> zones = new List<SpawnZoneDescriptor>();
		private readonly string logTag = "Spawn Points";

		public override event ServiceReady OnServiceReady;
		public override event ServiceInitializationFailed OnServiceFailed;

		public SpawnPointDescriptor CurrentSpawnPoint { get; set; }

		public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
		{
			if (CheckInstance())
			{
				if (OnServiceFailed != null)
					OnServiceFailed(this, ErrorCodes.GROUP_SERVICES, ErrorCodes.CODE_SERVICES_INSTANCED_TWICE,
						string.Format("Service {0} has been instanced twice", ServiceName));
				return;
			}

			foreach (var zone in FindObjectsOfType<SpawnZoneDescriptor>())
			{
				RegisterZone(zone);
			}
			vehicleService.SubscribeVehicleReady(Respawn);
			IsServiceReady = true;
			if (OnServiceReady != null)
				OnServiceReady(this);
		}

		public void FinalizeInScene()
		{
			zones.Clear();
			CurrentSpawnPoint = null;
		}

		public void OnExerciseEndInScene()
		{
			IsServiceReady = false;
		}

		/// <summary>
		/// A zone registers once; its points get the vehicle list and are snapped to the ground.
		/// </summary>
		public void RegisterZone(SpawnZoneDescriptor zone)
		{
			if (zones.Contains(zone))
				return;

			zones.Add(zone);
			foreach (var spawnPoint in zone.GetSpawnPoints())
			{
				spawnPoint.Init();
				spawnPoint.CalculateSpawnPosition();
			}
		}

		/// <summary>
		/// Before any point was chosen the vehicle goes to the exercise's spawn point.
		/// </summary>
		public void Respawn()
		{
			if (CurrentSpawnPoint == null)
				vehicleService.Spawn();
			else
				vehicleService.Spawn(CurrentSpawnPoint.CalculatedSpawnPoint, CurrentSpawnPoint.CalculatedSpawnRotation);
		}

		/// <summary>
		/// An index without a point for the vehicle is logged, answered with the spawn error (the
		/// instructor's panel goes back to its previous point) and leaves the vehicle where it is.
		/// </summary>
		public void SpawnAt(int index)
		{
			var spawnPoint = GetSpawnPointByIndex(index);
			if (spawnPoint == null)
			{
				logger.LogWarning(logTag, string.Format("No spawn point {0} for this vehicle", index));
				netMessageService.ClientSendErrorMessage(NetError.SPAWN);
				return;
			}
			CurrentSpawnPoint = spawnPoint;
			Respawn();
		}

		public void SpawnAt(Vector3 position, Quaternion rotation)
		{
			vehicleService.Spawn(position, rotation);
		}

		public SpawnPointDescriptor GetSpawnPointByIndex(int id)
		{
			return zones.Where(zone => zone.spawnPointIndex == id)
				.SelectMany(zone => zone.GetSpawnPoints())
				.FirstOrDefault(CanSpawn);
		}

		/// <summary>
		/// The spawn point the exercise names; null when it names none.
		/// </summary>
		public SpawnPointDescriptor GetSpawnPointDefault()
		{
			string spawnPoint;
			int index;
			if (contextService.CurrentExerciseParameteres.TryGetValue(ExerciseParamKeys.PARAM_SPAWN_POINT, out spawnPoint)
				&& int.TryParse(spawnPoint, out index))
			{
				return GetSpawnPointByIndex(index);
			}
			return null;
		}

		/// <summary>
		/// A vehicle the point does not list may spawn there, as the point's own list lets a new
		/// vehicle.
		/// </summary>
		private bool CanSpawn(SpawnPointDescriptor spawnPoint)
		{
			string menuKey = vehicleService.StaticInfo != null ? vehicleService.StaticInfo.MenuKey : null;
			var vehicle = spawnPoint.vehicles.FirstOrDefault(v => v.name == menuKey);
			return vehicle == null || vehicle.canSpawn;
		}
	}
}
