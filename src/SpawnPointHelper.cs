/*
 * Runs in edit mode and in play mode, validating every SpawnPointDescriptor under this object with
 * a ColliderFreeRoomVisualHelper attached to each. Check first ensures the helpers exist, then
 * copies this component's box size, offset, masks and tolerance into them, then collects the
 * failing ones. This order matters because the checks read the copied values. Check reruns on
 * every inspector change and on Reset.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[ExecuteInEditMode]
public class SpawnPointHelper : MonoBehaviour {

	public Vector3 size;
	public Vector3 offset;
	public LayerMask layerMask;
	public LayerMask groundMask;
	public float groundDistanceTolerance;

	public List<SpawnPointDescriptor> spawnPointList;

	public List<ColliderFreeRoomVisualHelper> helperList;
	public List<ColliderFreeRoomVisualHelper> errorHelperList;

	public void Check() {
		InitList();
		SetHelperValues();
		SearchErrors();
	}

	private void InitList() {
		// true includes spawn points on inactive children.
		spawnPointList = GetComponentsInChildren<SpawnPointDescriptor>(true).ToList();

		helperList = new List<ColliderFreeRoomVisualHelper>();
		foreach (var item in spawnPointList)
		{
			var helper = item.GetComponent<ColliderFreeRoomVisualHelper>();
			if (helper.IsNull())
				helper = item.gameObject.AddComponent<ColliderFreeRoomVisualHelper>();
			helperList.Add(helper);
		}
	}

	private void SetHelperValues() {
		foreach (var item in helperList)
		{
			item.size = this.size;
			item.offset = this.offset;
			item.layerMask = this.layerMask;
			item.groundLayers = groundMask;
			item.distanceTol = groundDistanceTolerance;
		}
	}

	private void SearchErrors() {
		errorHelperList = new List<ColliderFreeRoomVisualHelper>();
		foreach (var item in helperList)
		{
			var collisions = item.BoxCastAll();
			var cornerTouchesFloor = item.CheckCornerHit();
			// A spawn point counts as an error if BoxCastAll reports any hit or if the corner
			// check fails.
			var error = collisions.Length > 0 || !cornerTouchesFloor;
			if (error)
				errorHelperList.Add(item);
		}
	}

	/// <summary>
	/// DestroyImmediate is used because this also runs in edit mode, and it removes every listed
	/// helper, including helpers that existed before Check added any.
	/// </summary>
	public void OnDestroy() {
		foreach (var item in helperList)
		{
			DestroyImmediate(item);
		}
	}

    void OnValidate() {
        Check();
    }

	void Reset () {
		size = new Vector3(4,2,30);
		offset = new Vector3(0,1.3f,0);
		layerMask = 1 << LayerMask.NameToLayer("P_Ground"); ;
		layerMask |= 1 << LayerMask.NameToLayer("P_Obstacle");
        groundMask = 1 << LayerMask.NameToLayer("P_Ground");
        groundMask |= 1 << LayerMask.NameToLayer("Default");
        groundDistanceTolerance = 0.1f;
		Check();
	}

}
