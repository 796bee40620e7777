/*
 * Keeps reusable GameObjects tagged with a string id, each flagged as available or in use. Create
 * builds a "Pool" GameObject at the origin that hosts the component and parents idle objects. Add
 * registers an object as available and parks it, Get hands out the earliest available entry with a
 * matching id, and Release parks a handed-out object again. Parking and handing out both run
 * through PerformMove, which changes the flag, the parent and the active state together.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GameObjectPool : MonoBehaviour
{
    [SerializeField]
    private List<GameObjectInPool> pool = new List<GameObjectInPool>();
    private Transform poolTransform;
    /// <summary>
    /// poolTransform is set only by InitializePool, which only Create calls; in a pool made any
    /// other way, parked objects get a null parent.
    /// </summary>
    public static GameObjectPool Create()
    {
        GameObject poolGameObject = new GameObject("Pool");
        GameObjectPool goPool = poolGameObject.AddComponent<GameObjectPool>();
        goPool.InitializePool(poolGameObject.transform);
        return goPool;
    }

    private void InitializePool(Transform parent)
    {
        poolTransform = parent;
        poolTransform.position = Vector3.zero;
        pool = new List<GameObjectInPool>();
    }

    /// <summary>
    /// Entries are not checked for duplicates, so several entries may share one id and the same
    /// object can be added more than once.
    /// </summary>
    public void Add(string id, GameObject go)
    {
        GameObjectInPool pooledGameObject = new GameObjectInPool(id, go, true);
        pool.Add(pooledGameObject);
        MoveToPool(pooledGameObject);
    }

    public GameObject Get(string id)
    {
        if (!IsAnyAvaliable(id))
        {
            return null;
        }
        // First uses the same predicate IsAnyAvaliable just checked, so a match exists here; with
        // several free entries for one id, the earliest added wins.
        GameObjectInPool objectInPool = pool.First(t => t.id == id && t.isAvailable);
        MoveFromPool(objectInPool);
        return objectInPool.go;
    }

    public void Release(GameObject go)
    {
        GameObjectInPool objectInPool = Find(go);
        MoveToPool(objectInPool);
    }

    private void MoveToPool(GameObjectInPool goInPool)
    {
        PerformMove(goInPool, true);
    }

    private void MoveFromPool(GameObjectInPool goInPool)
    {
        PerformMove(goInPool, false);
    }

    /// <summary>
    /// With avaliable true the object goes under the pool transform and is deactivated; with false
    /// it moves to the scene root and is activated, so the flag and the active state stay opposite.
    /// </summary>
    private void PerformMove(GameObjectInPool objectInPool, bool avaliable)
    {
        objectInPool.isAvailable = avaliable;
        objectInPool.go.name = objectInPool.go.name.RemoveSuffix("(Clone)");
        objectInPool.go.transform.parent = avaliable ? poolTransform : null;
        objectInPool.go.SetActive(!avaliable);
    }

    public bool IsAnyAvaliable(string id)
    {
        return pool.Any(go => go.id == id && go.isAvailable);
    }

    /// <summary>
    /// List.Find returns null when the object was never added.
    /// </summary>
    private GameObjectInPool Find(GameObject go)
    {
        return pool.Find(goInPool => goInPool.go == go);
    }

    public Dictionary<GameObject, bool> GetPoolStatus()
    {
        // true means the object is parked and free; false means it is handed out.
        return pool.ToDictionary(gameObjectInPool => gameObjectInPool.go, gameObjectInPool => gameObjectInPool.isAvailable);
    }

    /// <summary>
    /// Destroy here is Unity's Object.Destroy on each entry, so handed-out objects are destroyed as
    /// well as parked ones.
    /// </summary>
    public void Destroy()
    {
        for (int i = 0; i < pool.Count; i++)
        {
            GameObjectInPool gameObjectInPool = pool[i];
            Destroy(gameObjectInPool.go);
        }
        pool.Clear();
        pool = null;
    }
    [System.Serializable]
    private class GameObjectInPool
    {
        public string id;
        public GameObject go;
        public bool isAvailable;

        public GameObjectInPool(string id, GameObject go, bool isAvailable)
        {
            this.id = id;
            this.go = go;
            this.isAvailable = isAvailable;
        }
    }
}
