/*
 * Added to any object that has a MeshController on itself or a child; its overrides are empty, so
 * it adds no setup, defaults or per-update work of its own.
 */
using UnityEngine;
using UnityEngine.Networking;

public class DeformableMeshSync : NetAuthorityBehaviour {

	protected override bool ShouldAddBehaviour() {
		MeshController meshController = GetComponentInChildren<MeshController>();
		return ObjectUtil.IsNotNull(meshController);
	}

	protected override void AddBehaviourToGameObject() {
	}
	
	protected override void DefaultConfiguration() {
	}

	protected override void NetUpdate() {
	}
	
}
