/*
 * Payload-free message: the inherited Serialize and Deserialize move no bytes.
 */
namespace TellaDor.Services.Network.Messages
{
    public class EmptyNetMessage : BaseNetMessage
    {
        public EmptyNetMessage() : base() { }
    }
}
