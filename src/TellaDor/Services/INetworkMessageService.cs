using System;

using TellaDor.Services.Network.Messages;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Global service for routing typed network messages between client and server.
    /// </summary>
    public interface INetworkMessageService : IGlobalService, IExerciseDataEvent
    {
        //Request a dcs-like configuration from master(from client only)
        void RequestExerciseConfiguration(ExerciseDataReceived callback);

        //Register _message_/_type_ callback(from server or client)
        NetworkMessageID RegisterClientMessageHandler<T>(NetMessageType type, NetMessageDelegate<BaseNetMessage> callback) where T: BaseNetMessage, new();
        void RegisterServerMessageHandler(NetMessageType type, NetworkMessageDelegate callback);

        //Unregister all net callbacks(from server and client) -> this is being done by scene for now
        void UnregisterRemainingMessages();

        //Remove a client handler by ID
        void UnRegisterClientMessageHandler(NetworkMessageID id);

        //Remove a server handler by type
        void UnRegisterServerMessageHandler(NetMessageType type);

        //Send message type from client to server
        void RegisterServerBroadcastAll<T>(NetMessageType netMessageType) where T : BaseNetMessage, new();
        /// <summary>
        /// Registers a message type that the server relays to every client except the host.
        /// </summary>
        void RegisterServerBroadcastOthers<T>(NetMessageType netMessageType) where T : BaseNetMessage, new();
        void ClientSendMessageToServer(NetMessageType type);
        void ClientSendMessageToServer(NetMessageType type, BaseNetMessage message);

        /// <summary>
        /// Raised when a network error reaches this machine.
        /// </summary>
        event Action<NetError> onNetError;
        void ClientSendErrorMessage(NetError errorId);

        //Send message type from server to ALL
        void ServerSendMessageToAll(NetMessageType type, BaseNetMessage message);

        //Send message type from server to ALL but the HOST
        void ServerSendMessageToOthers(NetMessageType type, BaseNetMessage message);

        //Send message type from server object to a specific client
        void ServerSendMessageToClient(NetworkConnection client, NetMessageType type, BaseNetMessage message);
    }
}
