/*
 * Root of every network message here; its Serialize and Deserialize move no bytes, so each
 * subclass overrides both and must keep one matching field order.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    /// <summary>
    /// This class represents the base message for any net message. It inherits from <see cref="MessageBase"/> which is
    /// an asset from UnityEngine.Networking namespace 
    /// </summary>
    public class BaseNetMessage : MessageBase
    {
        public BaseNetMessage() { }

        public override void Serialize(NetworkWriter writer)
        {
        }

        public override void Deserialize(NetworkReader reader)
        {
        }
    }

}
