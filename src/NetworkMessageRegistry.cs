/*
 * Holds two immutable records for the network message service. One pairs a handler id with a
 * callback in a message type's fan-out list. The other keeps a client or host registration made
 * while not connected, so it can be replayed when a connection comes up.
 */
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using UnityEngine.Networking;

public class RegisteredHandler
{
    public RegisteredHandler(NetworkMessageID messageId, NetMessageDelegate<BaseNetMessage> callback)
    {
        MessageId = messageId;
        Callback = callback;
    }

    public NetworkMessageID MessageId { get; private set; }

    public NetMessageDelegate<BaseNetMessage> Callback { get; private set; }
}

public class UnregisterMessage
{
    public UnregisterMessage(NETWORK_MODE mode, NetworkMessageID id, NetMessageType messageType,
        NetworkMessageDelegate netDelegate)
    {
        Mode = mode;
        Id = id;
        MessageType = messageType;
        NetDelegate = netDelegate;
    }

    public NETWORK_MODE Mode { get; private set; }

    public NetworkMessageID Id { get; private set; }

    public NetMessageType MessageType { get; private set; }

    public NetworkMessageDelegate NetDelegate { get; private set; }
}
