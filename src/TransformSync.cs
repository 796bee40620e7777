using UnityEngine.Networking;

/// <summary>
/// Sends the transforms of a networked object to the other stations and interpolates the ones it
/// receives. (Smallest piece for the vehicle service, which drives the sends of its vehicle's syncs
/// itself and aligns the remote syncs' times; the sending and interpolation belong to the network
/// syncs' owner.)
/// </summary>
public class TransformSync : NetworkBehaviour
{
	private bool automaticSync = true;

	/// <summary>
	/// The time stamp of the transforms this sync interpolates towards.
	/// </summary>
	public float SyncTime { get; set; }

	/// <summary>
	/// From now on the transforms go out only when SendTransforms is called.
	/// </summary>
	public void StopAutomaticSync()
	{
		automaticSync = false;
	}

	/// <summary>
	/// Sends the transforms stamped with timeStamp; respawned tells the other side to jump to them.
	/// </summary>
	public void SendTransforms(float timeStamp, bool respawned)
	{
		SyncTime = timeStamp;
	}
}
