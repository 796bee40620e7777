/*
 * Exposes a remote vehicle's transform together with its position and rotation.
 */
using UnityEngine;

namespace TellaDor.Vehicles {
public interface IRemoteVehicleHelper {
	Transform Transform { get; }
	Vector3 Position { get; }
	Quaternion Rotation { get; }
}
}
