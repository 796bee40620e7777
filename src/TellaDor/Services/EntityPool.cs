/*
 * Hands out GameObject instances by name. When the GameObjectPool has no free instance, it creates
 * one through EntityFactory, and released instances go back to the pool. Pool entries are keyed by
 * the requested name or by the prefab's name. The callback form of GetObject queues requests per
 * name while the asset is not yet available, and OnObjectLoadedInFactory runs that queue once the
 * factory delivers an object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using TellaDor.Log;

namespace TellaDor.Services
{
	public class EntityPool : IAbstractEntityPool<GameObject>
	{
		protected IExtendedLogger logger = LogManager.Instance.GetLogger();

		private EntityFactory entityFactory;
		private GameObjectPool gameObjectPool;
		private Dictionary<string, List<Action<GameObject>>> onLoadCallbacks;

		public EntityPool(IBundleService bundleService, DiContainer container)
		{
			entityFactory = EntityFactory.Create(bundleService, container);
			gameObjectPool = GameObjectPool.Create();
			onLoadCallbacks = new Dictionary<string, List<Action<GameObject>>>();
		}

		public bool HasObject(string entityName)
		{
			// A name counts as available if a free pooled instance exists or the factory reports
			// the asset as loaded.
			return gameObjectPool.IsAnyAvaliable(entityName) || entityFactory.IsLoaded(entityName);
		}

		public void LoadEntity(string entityName, System.Action<GameObject> onLoad)
		{
			entityFactory.LoadAsset(entityName, onLoad);
		}

		public GameObject GetObject(string name)
		{
			if (!gameObjectPool.IsAnyAvaliable(name))
			{
				// The pool grows by one entry, which Get hands out right away; the new instance is
				// deactivated when parked and reactivated when handed out.
				gameObjectPool.Add(name, entityFactory.CreateInstance(name));
			}

			return gameObjectPool.Get(name);
		}

		public GameObject GetObject(GameObject prefab)
		{
			if (!gameObjectPool.IsAnyAvaliable(prefab.name))
			{
				gameObjectPool.Add(prefab.name, entityFactory.CreateInstance(prefab));
			}

			return gameObjectPool.Get(prefab.name);
		}

		public void Destroy()
		{
			onLoadCallbacks.Clear();
			gameObjectPool.Destroy();
		}

		public void GetObject(string name, Action<GameObject> onLoad)
		{
			if (!HasObject(name))
			{
				// Every waiting caller for a name is queued in one list, but LoadAsset is called
				// again for each request.
				if (!onLoadCallbacks.ContainsKey(name))
				{
					onLoadCallbacks.Add(name, new List<Action<GameObject>>());
				}
				onLoadCallbacks[name].Add(onLoad);
				entityFactory.LoadAsset(name, OnObjectLoadedInFactory);
			}
			else
			{
				onLoad(GetObject(name));
			}
		}

		public void GetObject(GameObject prefab, Action<GameObject> onLoad)
		{
			onLoad(GetObject(prefab));
		}

		public void GetPrefab(string name, Action<GameObject> onLoad)
		{
			entityFactory.GetAsset(name, onLoad);
		}

		private void OnObjectLoadedInFactory(GameObject obj)
		{
			// The loaded object joins the pool under its own name, so it can serve a queued
			// callback.
			gameObjectPool.Add(obj.name, obj);
			// Queued callbacks are removed before running, so a later load of the same name
			// only adds its instance to the pool.
			List<Action<GameObject>> callbacks;
			if (!onLoadCallbacks.TryGetValue(obj.name, out callbacks))
			{
				return;
			}
			onLoadCallbacks.Remove(obj.name);
			for (int i = 0; i < callbacks.Count; i++)
			{
				// Each queued callback gets its own instance: a free entry if one exists,
				// otherwise a new one created through the factory.
				callbacks[i].Invoke(GetObject(obj.name));
			}
		}
		public void ReleaseObject(GameObject obj)
		{
			gameObjectPool.Release(obj);
		}
	}
}
