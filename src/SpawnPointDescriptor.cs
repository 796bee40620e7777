/*
 * Marks a spot where vehicles may spawn, with a per-vehicle canSpawn list plus instructor and
 * student switches. CalculateSpawnPosition drops the transform onto ground found by Raycast and
 * tilts it to the surface normal while keeping its yaw. Init fills the vehicle list only when it
 * is empty, while Reset always rebuilds it and keeps earlier canSpawn values by name.
 */
using System.Collections.Generic;
using System.Linq;
using ModestTree;
using UnityEngine;
using VehicleDatabase;


public class SpawnPointDescriptor : MonoBehaviour
{
	[System.Serializable]
	public class VehicleIsSpawnable {
		public string name = string.Empty;
		public bool canSpawn;

		public VehicleIsSpawnable(string name, bool canSpawn) {
			this.name = name;
			this.canSpawn = canSpawn;
		}
	}

    public LayerMask layers;
    public bool hasIntersected;

	// Student spawn point switches
	public bool instructorCanSpawn = true;
	public bool studentCanSpawn = true;

	[SerializeField]
	public List<VehicleIsSpawnable> vehicles = new List<VehicleIsSpawnable>();

	/// <summary>
	/// Number of downward ray attempts; each retry starts 10 units higher.
	/// </summary>
	[Range(1f, 10f), Tooltip("Recursive iterations for searching a valid position")]
	public int depth = 10;

	public Vector3 CalculatedSpawnPoint {
		get {
			return this.transform.position;
		}
	}
	public Quaternion CalculatedSpawnRotation {
		get {
			return this.transform.rotation;
		}
	}
	
	public void Init()
	{
		if (vehicles.IsEmpty()) {
			LoadVehicles ();
		}
	}

	public void Reset()
	{
		LoadVehicles ();
	}

	private void LoadVehicles()
	{
		// The copy is taken before Clear so canSpawn choices carry over by matching name; keys new
		// to the database default to true, and entries whose key is no longer listed are dropped.
		var oldVehicles = new List<VehicleIsSpawnable> (this.vehicles);

		vehicles.Clear ();

		// For all car keys
		foreach (string menuKey in VehicleDatabaseHelper.GetAllMenuKeys()) {
			if (menuKey == "ERROR") // Skip error key
				continue;

			var oldValue = oldVehicles.FirstOrDefault(v => v.name.Equals(menuKey));
			vehicles.Add (new VehicleIsSpawnable(menuKey, oldValue.IsNotNull() ? oldValue.canSpawn : true));
		}
	}

	public bool CalculateSpawnPosition()
	{
		RaycastHit raycastHit;
		// With depth 10 the first ray starts at the current position and reaches 100 units down;
		// on a miss the next starts 10 higher, up to 90 above after ten attempts.
		hasIntersected = Raycast(out raycastHit, transform.position, depth);
		if (!hasIntersected)
		{
			Debug.LogError("Spawn Point init error. " + ToString(), gameObject);
		}

		// The transform is rewritten even on failure: the fallback hit carries the current
		// position and up vector, so the point stays put and only the rotation is recomputed.
		Transform transform3 = transform;
		transform3.position = raycastHit.point;

		// Pitch and roll are dropped to keep only yaw.
		Quaternion quaternionXZ = Quaternion.Euler(new Vector3(0f, transform3.eulerAngles.y, 0f));
		Quaternion normalRotation = Quaternion.FromToRotation(Vector3.up, raycastHit.normal);

		// The yaw is applied first and then the tilt onto the normal; on flat ground the normal is
		// straight up, FromToRotation gives identity, and only the yaw remains.
		transform3.rotation = normalRotation * quaternionXZ;

		return hasIntersected;
	}


	public bool Raycast(out RaycastHit raycastHit, Vector3 position, int depth)
	{
		// Reached after every attempt has missed; a first call with depth 0 returns false without
		// casting.
		if (depth == 0)
		{
			raycastHit = new RaycastHit();
			raycastHit.point = transform.position;
			raycastHit.normal = transform.up;
			return false;
		}

		if (Physics.Raycast(position, Vector3.down, out raycastHit, 100f, layers))
		{
			return true;
		}

		Vector3 sphereheck = position + 10f*Vector3.up;
		int decrementedDepth = depth - 1;
		return Raycast(out raycastHit, sphereheck, decrementedDepth);
	}

	public override string ToString()
	{
		return string.Format("[SpawnPointDescriptor: CalculatedSpawnPoint={0}, CalculatedSpawnRotation={1}]", CalculatedSpawnPoint, CalculatedSpawnRotation);
	}
}
