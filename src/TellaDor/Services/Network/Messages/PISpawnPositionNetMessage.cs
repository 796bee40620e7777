/*
 * Network message carrying one position and one rotation, written and read in that order.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
	public class PISpawnPositionNetMessage : BaseNetMessage
	{
		public Vector3 position;
		public Quaternion rotation;

		public PISpawnPositionNetMessage()
		{
		}

		public PISpawnPositionNetMessage(Vector3 position, Quaternion rotation)
		{
			this.position = position;
			this.rotation = rotation;
		}

		/// <summary>
		/// The read order must match Serialize: the Vector3 first, then the Quaternion.
		/// </summary>
		public override void Deserialize(NetworkReader reader)
		{
			position = reader.ReadVector3();
			rotation = reader.ReadQuaternion();
		}
		public override void Serialize(NetworkWriter writer)
		{
			writer.Write(position);
			writer.Write(rotation);
		}
	}
}
