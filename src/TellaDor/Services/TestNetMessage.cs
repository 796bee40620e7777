/*
 * A network message holding a single bool that is written and read as one boolean.
 */
using System;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using UnityEngine.Networking;

namespace TellaDor.Services {
    public class TestNetMessage : BaseNetMessage {
        public bool send;
        public TestNetMessage(bool send) {
            this.send = send;
        }

        /// <summary>
        /// Leaves send false until Deserialize fills it.
        /// </summary>
        public TestNetMessage() {

        }
        public override void Serialize(NetworkWriter writer) {
            try {
                writer.Write(send);
            } catch (Exception e) {
                // Exceptions are logged and then rethrown unchanged.
                Debug.Log(e);
                throw;
            }
        }

        public override void Deserialize(NetworkReader reader) {

            this.send = reader.ReadBoolean();
        }
    }
}
