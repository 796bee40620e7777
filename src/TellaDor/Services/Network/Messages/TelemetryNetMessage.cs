/*
 * Network message carrying a map from integer index to float value.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
	public class TelemetryNetMessage : BaseNetMessage
	{
		private Dictionary<int, float> data;

		public TelemetryNetMessage() : base()
		{
			data = new Dictionary<int, float>();
		}

		public void AddData (int index, float value)
		{
			data[index] = value;
		}

		public Dictionary<int, float> GetData ()
		{
			return data;
		}

		/// <summary>
		/// The count and each key are narrowed to 16 bits, so keys outside the short range and
		/// counts above 32767 do not survive the round trip; for example, key 40000 is read back as
		/// -25536.
		/// </summary>
		public override void Serialize(NetworkWriter writer)
		{
			writer.Write((short) data.Count);

			for (int i = 0; i < data.Count; ++i)
			{
				writer.Write((short) data.ElementAt(i).Key);
				writer.Write(data.ElementAt(i).Value);
			}
		}

		public override void Deserialize(NetworkReader reader)
		{
			short count = reader.ReadInt16();
			for (int i = 0; i < count; ++i)
			{
				short index = reader.ReadInt16();
				float value = reader.ReadSingle();
				// Entries go into the existing dictionary, so a reused message keeps its earlier
				// keys, and a value read for a key already present replaces the old one.
				data[index] = value;
			}
		}
	}
}
