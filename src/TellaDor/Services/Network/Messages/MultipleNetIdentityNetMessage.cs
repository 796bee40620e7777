/*
 * Sends a list of network instance ids as a 16-bit count followed by each id.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class MultipleNetIdentityNetMessage : BaseNetMessage
    {
        public List<NetworkInstanceId> instancesId;

        public MultipleNetIdentityNetMessage() { }

        public MultipleNetIdentityNetMessage(List<NetworkInstanceId> otherInstances)
        {
            // Copies the incoming list, so later changes to the caller's list do not alter the
            // message.
            instancesId = new List<NetworkInstanceId>(otherInstances);
        }

        public override void Serialize(NetworkWriter writer)
        {
            // The count is cast to short, which limits it to 32767 ids, and the reader loops
            // exactly that many times.
            writer.Write((short)instancesId.Count);

            foreach (NetworkInstanceId instanceID in instancesId)
            {
                writer.Write(instanceID);
            }
        }

        public override void Deserialize(NetworkReader reader)
        {
            instancesId = new List<NetworkInstanceId>();
            short size = reader.ReadInt16();

            for (short i = 0; i < size; i++)
            {
                instancesId.Add(reader.ReadNetworkId());
            }
        }
    }

}
