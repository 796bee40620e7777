/*
 * Extension methods that edit a SimNetworkManager's spawnPrefabs list: clearing it, adding one or
 * many prefabs while skipping the player prefab, and removing one.
 */
using System.Linq;
using TellaDor.Services;
using UnityEngine;

public static class NetworkManagerUtils
{
	
	public static void ClearRegister(this SimNetworkManager networkManager){
		networkManager.spawnPrefabs.Clear();
	}
	
	public static void RegisterPrefab(this SimNetworkManager networkManager, GameObject prefab){
		if (!networkManager.spawnPrefabs.Contains(prefab) && !prefab.Equals(networkManager.playerPrefab)) {
			networkManager.spawnPrefabs.Add (prefab);
		}
	}
	
	public static void RegisterRangePrefabs(this SimNetworkManager networkManager, System.Collections.Generic.IEnumerable<GameObject> prefabs){
		// Unlike RegisterPrefab, this makes no duplicate check, so a prefab already listed or
		// repeated in the input is added again.
		networkManager.spawnPrefabs.AddRange(prefabs.Where((p)=>!p.Equals(networkManager.playerPrefab)));
	}

	public static void UnRegisterPrefab(this SimNetworkManager networkManager, GameObject prefab){
		if (networkManager.spawnPrefabs.Contains(prefab)) {
			networkManager.spawnPrefabs.Remove (prefab);
		}
	}
	
}
