/*
 * Network message carrying a single boolean, written and read as one value.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
	public class SingleBoolNetMessage : BaseNetMessage
	{
		public bool value;

		public SingleBoolNetMessage()
		{

		}

		/// <summary>
		/// The argument, whatever its name, is stored as value.
		/// </summary>
		public SingleBoolNetMessage(bool distance)
		{
			this.value = distance;
		}

		public override void Deserialize(NetworkReader reader)
		{
			value = reader.ReadBoolean();
		}
		public override void Serialize(NetworkWriter writer)
		{
			writer.Write(value);
		}
	}
}
