using System;
using System.Collections.Generic;
using TellaDor.Exceptions;
using TellaDor.Log;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
	/// <summary>
	/// Loads entity prefabs by name through the bundle service, keeps them for the scene and makes
	/// instances of them. An instance is named after its entity, the id the pool keeps it under.
	/// </summary>
	public class EntityFactory : IAbstractEntityFactory
	{
		private static readonly string logTag = nameof(EntityFactory);

		protected IExtendedLogger logger = LogManager.Instance.GetLogger();

		private readonly IBundleService bundleService;
		private readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();
		private readonly Dictionary<string, List<Action<GameObject>>> pendingLoads = new Dictionary<string, List<Action<GameObject>>>();

		private EntityFactory(IBundleService bundleService)
		{
			this.bundleService = bundleService;
		}

		/// <summary>
		/// The pool hands its container too; the spawn service injects what it hands out, so the
		/// factory keeps none.
		/// </summary>
		public static EntityFactory Create(IBundleService bundleService, DiContainer container)
		{
			return new EntityFactory(bundleService);
		}

		public bool IsLoaded(string entityName)
		{
			return assets.ContainsKey(entityName);
		}

		/// <summary>
		/// onLoad receives a new instance of the entity once its prefab is loaded.
		/// </summary>
		public void LoadAsset(string entityName, Action<GameObject> onLoad)
		{
			GetAsset(entityName, asset =>
			{
				if (onLoad != null)
				{
					onLoad(CreateInstance(entityName));
				}
			});
		}

		/// <summary>
		/// onLoad receives the loaded prefab itself; the bundle service is asked once per name, and
		/// requests made while it loads wait for it.
		/// </summary>
		public void GetAsset(string entityName, Action<GameObject> onLoad)
		{
			GameObject asset;
			if (assets.TryGetValue(entityName, out asset))
			{
				onLoad(asset);
				return;
			}

			List<Action<GameObject>> waiting;
			if (pendingLoads.TryGetValue(entityName, out waiting))
			{
				waiting.Add(onLoad);
				return;
			}

			pendingLoads.Add(entityName, new List<Action<GameObject>> { onLoad });
			bundleService.LoadAsset(entityName, loaded => OnAssetLoaded(entityName, loaded));
		}

		public GameObject CreateInstance(string entityName)
		{
			GameObject asset;
			if (!assets.TryGetValue(entityName, out asset))
			{
				throw new SMKException(ErrorCodes.GROUP_ENTITIES_FACTORY, ErrorCodes.CODE_ENTITYFACTORY_PREFAB_NOT_FOUND,
					string.Format("Entity {0} is not loaded", entityName));
			}

			GameObject instance = CreateInstance(asset);
			instance.name = entityName;
			return instance;
		}

		/// <summary>
		/// A copy of the prefab; the spawn service injects it when it hands it out, active.
		/// </summary>
		public GameObject CreateInstance(GameObject prefab)
		{
			GameObject instance = UnityEngine.Object.Instantiate(prefab);
			instance.name = prefab.name;
			return instance;
		}

		/// <summary>
		/// An asset that is not a prefab (or nothing) raises the prefab-not-found error; the requests
		/// that waited for it are dropped.
		/// </summary>
		private void OnAssetLoaded(string entityName, UnityEngine.Object loaded)
		{
			List<Action<GameObject>> waiting = pendingLoads[entityName];
			pendingLoads.Remove(entityName);

			GameObject asset = loaded as GameObject;
			if (asset == null)
			{
				string message = string.Format("Entity {0} not found", entityName);
				logger.LogError(logTag, message);
				throw new SMKException(ErrorCodes.GROUP_ENTITIES_FACTORY, ErrorCodes.CODE_ENTITYFACTORY_PREFAB_NOT_FOUND, message);
			}

			assets[entityName] = asset;
			foreach (Action<GameObject> onLoad in waiting)
			{
				onLoad(asset);
			}
		}
	}
}
