/*
 * Groups spawn points; GetSpawnPoints returns active descendants' SpawnPointDescriptors, including
 * this object's.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehicleDatabase;

public class SpawnZoneDescriptor : MonoBehaviour
{
	public int spawnPointIndex;

	public List<SpawnPointDescriptor> GetSpawnPoints()
	{
		return GetComponentsInChildren<SpawnPointDescriptor>().ToList();
	}
}
