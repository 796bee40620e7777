using UnityEngine;

namespace TellaDor.Vehicles {
/// <summary>
/// The pose of another station's motor vehicle, read from its networked root.
/// </summary>
public class RemoteVehicleHelper : IRemoteVehicleHelper {
	private readonly Transform transform;

	public RemoteVehicleHelper(Transform transform) {
		this.transform = transform;
	}

	public Transform Transform { get { return transform; } }

	public Vector3 Position { get { return transform.position; } }

	public Quaternion Rotation { get { return transform.rotation; } }
}
}
