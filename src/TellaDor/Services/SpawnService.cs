using System;
using System.Collections.Generic;
using TellaDor.Exceptions;
using TellaDor.SimulatorModes;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

namespace TellaDor.Services
{
	/// <summary>
	/// Scene service that loads entities by name through an entity pool (prefabs from the bundle
	/// service) and spawns them, injected by the scene's container once out of the pool (active),
	/// locally, over the network or, in replay mode, for the replay. Its pool exists from injection,
	/// so the other scene services can load their pieces while they initialise.
	/// </summary>
	public class SpawnService : AbstractService, ISpawnService
	{
		private static readonly string logTag = nameof(SpawnService);

		private readonly EntityPool entityPool;
		private readonly ISimulatorModes simMode;
		private readonly DiContainer container;
		private readonly HashSet<GameObject> pooledInstances = new HashSet<GameObject>();

		public override event ServiceReady OnServiceReady;
		public override event ServiceInitializationFailed OnServiceFailed;

		public event Action<GameObject> OnGOSpawn;
		public event Action<GameObject> OnNetSpawn;
		public event Action<GameObject> OnReplaySpawn;

		public SpawnService(ServiceHelper serviceHelper, IBundleService bundleService, DiContainer container, ISimulatorModes simMode) : base(serviceHelper)
		{
			this.simMode = simMode;
			this.container = container;
			entityPool = new EntityPool(bundleService, container);
		}

		#region ISceneService

		public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
		{
			if (CheckInstance())
			{
				if (OnServiceFailed != null)
					OnServiceFailed(this, ErrorCodes.GROUP_SERVICES, ErrorCodes.CODE_SERVICES_INSTANCED_TWICE,
						string.Format(SERVICE_INITIALIZED_TWICE_ERRMSG, ServiceName));
				return;
			}

			IsServiceReady = true;
			if (OnServiceReady != null)
			{
				OnServiceReady(this);
			}
		}

		public void OnExerciseEndInScene()
		{
		}

		/// <summary>
		/// Destroys the pooled instances, taken or free.
		/// </summary>
		public void FinalizeInScene()
		{
			entityPool.Destroy();
			pooledInstances.Clear();
			IsServiceReady = false;
		}

		#endregion

		#region ISpawnService

		public bool IsEntityAvailable(string entityName)
		{
			return entityPool.HasObject(entityName);
		}

		public void LoadEntity(string entityName)
		{
			entityPool.GetPrefab(entityName, prefab => logger.Log(logTag, string.Format("Entity {0} loaded", entityName)));
		}

		/// <summary>
		/// onLoad receives the entity's prefab, loaded when needed.
		/// </summary>
		public void GetEntity(string entityName, Action<GameObject> onLoad)
		{
			entityPool.GetPrefab(entityName, onLoad);
		}

		/// <summary>
		/// The entity must be loaded (IsEntityAvailable); otherwise the not-available error is
		/// raised.
		/// </summary>
		public GameObject Spawn(string entityname)
		{
			if (!IsEntityAvailable(entityname))
			{
				throw new SMKException(ErrorCodes.GROUP_SPAWN, ErrorCodes.CODE_SPAWN_GAMEOBJECT_NOT_AVAILABLE,
					string.Format("Entity {0} is not loaded", entityname));
			}
			return Spawned(entityPool.GetObject(entityname));
		}

		public GameObject Spawn(GameObject prefab)
		{
			if (prefab == null)
			{
				throw new SMKException(ErrorCodes.GROUP_SPAWN, ErrorCodes.CODE_SPAWN_GAMEOBJECT_NOT_FOUND, "No prefab to spawn");
			}
			return Spawned(entityPool.GetObject(prefab));
		}

		public void SafeSpawn(string entityName, Action<GameObject> onLoad)
		{
			entityPool.GetObject(entityName, instance => onLoad(Spawned(instance)));
		}

		/// <summary>
		/// Spawns the instance here and, on the server, on every station (the prefab needs a
		/// NetworkIdentity for that); onNetSpawn then receives it.
		/// </summary>
		public void NetSpawn(GameObject prefab, Action<GameObject> onNetSpawn)
		{
			GameObject instance = Spawn(prefab);
			if (NetworkServer.active && instance.GetComponent<NetworkIdentity>() != null)
			{
				NetworkServer.Spawn(instance);
			}

			if (onNetSpawn != null)
			{
				onNetSpawn(instance);
			}
			if (OnNetSpawn != null)
			{
				OnNetSpawn(instance);
			}
		}

		public void Destroy(GameObject goToDestroy)
		{
			Destroy(goToDestroy, 0f);
		}

		/// <summary>
		/// An object spawned over the network is taken off every station.
		/// </summary>
		public void Destroy(GameObject goToDestroy, float time)
		{
			pooledInstances.Remove(goToDestroy);
			NetworkIdentity identity = goToDestroy.GetComponent<NetworkIdentity>();
			if (NetworkServer.active && identity != null && !identity.netId.IsEmpty())
			{
				NetworkServer.Destroy(goToDestroy);
				return;
			}
			UnityEngine.Object.Destroy(goToDestroy, time);
		}

		/// <summary>
		/// An instance this service handed out goes back to the pool for the next spawn; a loaded
		/// prefab stays loaded for the scene.
		/// </summary>
		public void Release(GameObject go)
		{
			if (pooledInstances.Remove(go))
			{
				entityPool.ReleaseObject(go);
			}
		}

		#endregion

		private GameObject Spawned(GameObject instance)
		{
			container.InjectGameObject(instance);
			pooledInstances.Add(instance);
			if (OnGOSpawn != null)
			{
				OnGOSpawn(instance);
			}
			if (simMode.IsReplayMode() && OnReplaySpawn != null)
			{
				OnReplaySpawn(instance);
			}
			return instance;
		}
	}
}
