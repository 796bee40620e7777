/*
 * Concrete drag force whose shape comes from a ColliderGroup built from this GameObject; Awake
 * attaches the sibling Rigidbody and runs Init before any physics step.
 */
using UnityEngine;

public class DragForce : BaseDragForce {
	private ColliderGroup colliderGroup;
	
	private void Awake() {
		Rigidbody r = GetComponent<Rigidbody>();
		SetRigidbody(r);
		Init();
		
		colliderGroup = new ColliderGroup(gameObject);
	}

	protected override Vector3[] GetVertices() {
		return colliderGroup.WorldCorners;
	}

	protected override Vector3 GetCenter() {
		return colliderGroup.GetCenter();
	}
}
