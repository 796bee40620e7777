/*
 * Routes UNET messages between stations by message type. On the client side, each type gets one
 * UNET handler that reads the message once and passes it to every callback registered for that
 * type, and each callback is tracked by its own id. On the server side, one delegate per type is
 * registered with NetworkServer, such as a relay that forwards the message to all connections or
 * to the others. Registrations made while not connected are queued and replayed when the client
 * connects, which also re-registers the kept client handlers and the error handlers. Stopping the
 * host clears both handler tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Log;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

namespace TellaDor.Services
{
    public class NetworkMessageService : MonoBehaviour, INetworkMessageService, IDisposable, IGlobalService,
        IExerciseDataEvent, IService
    {
        [Inject] private INetworkService netService;
        [Inject] private IContextService context;
        [Inject] private IGUIService guiService;
        
        /// <summary>
        /// Id of the current EXERCISE_PARAMETERS callback, so that a new request can remove the
        /// earlier one first.
        /// </summary>
        private NetworkMessageID exerciseParametersMessageID;
        /// <summary>
        /// Id of this station's PI_ERROR callback. It is removed before each re-registration on
        /// connect and when the host stops.
        /// </summary>
        private NetworkMessageID errorMessage;
        /// <summary>
        /// Registrations made while not connected, in call order. ApplyUnregisteredMessages replays
        /// and empties it on the next client connect.
        /// </summary>
        private List<UnregisterMessage> unregisteredMessages = new List<UnregisterMessage>();

        /// <summary>
        /// A type's key marks that its UNET handler was registered or queued. Lists emptied by
        /// unregistering lose their key in UnRegisterTypeHandler.
        /// </summary>
        public Dictionary<NetMessageType, List<RegisteredHandler>> clientHandlers =
            new Dictionary<NetMessageType, List<RegisteredHandler>>();

        /// <summary>
        /// Holds only the delegates actually set on NetworkServer; queued ones appear here once
        /// they are replayed.
        /// </summary>
        public Dictionary<NetMessageType, NetworkMessageDelegate> serverHandlers =
            new Dictionary<NetMessageType, NetworkMessageDelegate>();

        /// <summary>
        /// The UNET handler of each type kept in clientHandlers, registered again on every new
        /// connection (a station that joins another session connects anew).
        /// </summary>
        private readonly Dictionary<NetMessageType, NetworkMessageDelegate> clientDelegates =
            new Dictionary<NetMessageType, NetworkMessageDelegate>();
        
        private readonly string logTag = "Network Message Service";
        private IExtendedLogger logger;

        public string ServiceName
        {
            get { return GetType().ToString(); }
        }

        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public event ExerciseDataReceived OnExerciseDataReceived;

        /// <summary>
        /// Must run before the service is used, because it sets up the logger and the network event
        /// subscriptions; only then does it mark the service ready and raise OnServiceReady.
        /// </summary>
        public void GlobalInitialization()
        {
            Initialize();
            IsServiceReady = true;
            if (OnServiceReady.IsNotNull())
            {
                OnServiceReady.Invoke(this);
            }
        }

        private void Initialize()
        {
            InitLog();
            netService.OnClientConnected += OnClientConnected;
            netService.OnHostStarted += OnHostStarted;
            netService.OnHostStopped += OnHostStopped;
        }

        /// <summary>
        /// Undoes the subscriptions made in Initialize.
        /// </summary>
        public void Dispose()
        {
            netService.OnClientConnected -= OnClientConnected;
            netService.OnHostStarted -= OnHostStarted;
            netService.OnHostStopped -= OnHostStopped;
        }

        private void OnHostStarted()
        {
            // If the host's own client is not connected yet, these registrations are queued and
            // applied in OnClientConnected.
            RegisterServerMessageHandler(NetMessageType.EXERCISE_PARAMETERS_REQUEST, SendExerciseConfiguration);
            RegisterServerMessageHandler(NetMessageType.CLIENT_NOT_READY, OnClientNotReady);
            // The error handlers are registered when the host's own client connects, as on every
            // station.
        }

        private void OnHostStopped()
        {
            // Runs before the clears, because UnRegisterErrorMessage looks the error handlers up
            // in the tables emptied next.
            UnRegisterErrorMessage();
            serverHandlers.Clear();
            clientHandlers.Clear();
        }

        private void SendExerciseConfiguration(NetworkMessage msg)
        {
            // Answers a request with the current exercise configuration and parameters, sent only
            // to the connection that asked.
            var message = new ExerciseParametersNetMessage(context.CurrentExerciseConfiguration,
                context.CurrentExerciseParameteres);
            ServerSendMessageToClient(msg.conn, NetMessageType.EXERCISE_PARAMETERS, message);
        }

        public void RequestExerciseConfiguration(ExerciseDataReceived callback)
        {
            // Only a client resets the event, so that only the latest callback hears the answer.
            // It also removes the earlier EXERCISE_PARAMETERS handler by its id before registering
            // a new one, which leaves one handler across repeated requests.
            if (netService.NetworkMode == NETWORK_MODE.CLIENT)
            {
                OnExerciseDataReceived = null;
                OnExerciseDataReceived += callback;
                if (exerciseParametersMessageID.IsNotNull())
                {
                    UnRegisterClientMessageHandler(exerciseParametersMessageID);
                }

                exerciseParametersMessageID =
                    RegisterClientMessageHandler<ExerciseParametersNetMessage>(NetMessageType.EXERCISE_PARAMETERS,
                        OnExerciseReceived);
            }

            // Sent in every mode; if not connected it is dropped without notice.
            ClientSendMessageToServer(NetMessageType.EXERCISE_PARAMETERS_REQUEST);
        }

        private void OnClientNotReady(NetworkMessage msg)
        {
            NetworkServer.SetClientNotReady(msg.conn);
        }

        private void OnClientConnected(NetworkConnection conn)
        {
            // Queued registrations are replayed before the error handlers are registered; the
            // handlers kept from an earlier connection hold on this one too.
            ApplyUnregisteredMessages();
            // clientDelegates keeps the delegates of types that were later removed, so the filter
            // registers only the types that still have handlers.
            foreach (var type in clientHandlers.Keys.Where(clientDelegates.ContainsKey))
            {
                conn.RegisterHandler((short) type, clientDelegates[type]);
            }

            // Removing the earlier error callback before registering a new one keeps a single
            // NetOnError across reconnects.
            if (errorMessage.IsNotNull())
            {
                UnRegisterClientMessageHandler(errorMessage);
            }

            RegisterErrorMessage();
        }

        private void OnExerciseReceived(BaseNetMessage message)
        {
            logger.Log(logTag, string.Format("OnExerciseParameterMessageHandler [{0}]", message.GetHashCode()));
            var context = message as ExerciseParametersNetMessage;
            if (OnExerciseDataReceived != null)
            {
                OnExerciseDataReceived.Invoke(context.ExerciseConfiguration, context.ExerciseParameters);
            }

            // Set after the callbacks run, even when no callback was set.
            netService.IsClientReady = true;
        }

        private void ApplyUnregisteredMessages()
        {
            // Walks a copy and clears the queue, so a registration queued again is kept and no
            // later connect replays the same entries.
            List<UnregisterMessage> messages = unregisteredMessages;
            // Swapping in a new list before the walk means that a registration queued again during
            // the replay lands in the new queue.
            unregisteredMessages = new List<UnregisterMessage>();
            foreach (var message in messages)
            {
                if (message.Mode.Equals(NETWORK_MODE.CLIENT))
                {
                    // A client entry whose type lost all its handlers while queued is dropped
                    // instead of registered.
                    if (!NetMessageAlreadyRegistered(message.MessageType))
                    {
                        continue;
                    }

                    RegisterClientMessageHandler(message.MessageType, message.NetDelegate, message.Id);
                }
                else
                {
                    // Host entries go back through RegisterServerMessageHandler, which queues them
                    // again if there is still no connection.
                    RegisterServerMessageHandler(message.MessageType, message.NetDelegate);
                }
            }
        }

        public void UnregisterRemainingMessages()
        {
            // Each callback is removed without the per-id cleanup, and then one pass drops every
            // emptied type and its UNET handler. Each list is copied with ToList because removing
            // entries changes it during the walk; the dictionary's keys stay untouched until
            // UnRegisterTypeHandler.
            foreach (var type in clientHandlers.Keys)
            {
                foreach (var handlerMessage in clientHandlers[type].ToList())
                {
                    UnRegisterClientMessageHandler(handlerMessage.MessageId, false);
                }
            }

            UnRegisterTypeHandler();
        }

        public void ClientSendMessageToServer(NetMessageType type)
        {
            ClientSendMessageToServer(type, new EmptyNetMessage());
        }

        public void ClientSendMessageToServer(NetMessageType type, BaseNetMessage message)
        {
            if (!netService.IsConnected())
            {
                return;
            }

            netService.Connection.Send((short) type, message);
        }

        public NetworkMessageID RegisterClientMessageHandler<T>(NetMessageType type,
            NetMessageDelegate<BaseNetMessage> callback) where T : BaseNetMessage, new()
        {
            var id = NetworkMessageID.Create();
            // Read before AddHandler creates the key, so only the first callback of a type
            // installs the UNET handler. Example: two callbacks for PI_CLOSED give one UNET
            // handler that calls both, and each can be removed by its own id.
            var alreadyRegistered = NetMessageAlreadyRegistered(type);

            AddHandler(type, new RegisteredHandler(id, callback));

            if (alreadyRegistered)
            {
                return id;
            }

            RegisterClientMessageHandler(type, ClientReceiveMessage<T>(type), id);
            return id;
        }

        public void UnRegisterClientMessageHandler(NetworkMessageID id)
        {
            UnRegisterClientMessageHandler(id, true);
        }

        private void UnRegisterClientMessageHandler(NetworkMessageID id, bool cleanUp)
        {
            // Searches every type because the caller only has the id.
            foreach (var type in clientHandlers.Keys)
            {
                UnRegisterClientMessageHandler(type, id);
            }

            // With cleanUp, types left with no callbacks lose their key and their UNET handler.
            if (cleanUp)
            {
                UnRegisterTypeHandler();
            }
        }

        private void UnRegisterClientMessageHandler(NetMessageType type, NetworkMessageID id)
        {
            if (!NetMessageAlreadyRegistered(type))
            {
                return;
            }

            // Each registration gets a new id, so at most one entry matches per list; an unknown
            // id changes nothing.
            var handlerProject = clientHandlers[type].FirstOrDefault(t => t.MessageId.Equals(id));
            if (handlerProject.IsNotNull())
            {
                clientHandlers[type].Remove(handlerProject);
            }
        }

        private void UnRegisterTypeHandler()
        {
            // Collected into a list first, because the dictionary cannot change while its keys are
            // being enumerated.
            List<NetMessageType> typesToBeDeleted =
                clientHandlers.Keys.Where(messageType => !clientHandlers[messageType].Any()).ToList();

            foreach (var messageType in typesToBeDeleted)
            {
                clientHandlers.Remove(messageType);
                // If not connected, only the table entry goes. A later connection still won't get
                // the type, since OnClientConnected registers only the types that are kept.
                if (netService.IsConnected())
                {
                    netService.Connection.UnregisterHandler((short) messageType);
                }
            }
        }

        private NetworkMessageDelegate ClientReceiveMessage<T>(NetMessageType netMessageType) where T : BaseNetMessage, new()
        {
            return msg =>
            {
                // The message is read once, and the same instance goes to every callback in
                // registration order. The list is looked up on each call, so callbacks added after
                // the UNET handler still receive the message.
                T message = msg.ReadMessage<T>();
                foreach (var handler in clientHandlers[netMessageType])
                {
                    handler.Callback.Invoke(message);
                }
            };
        }

        private void RegisterClientMessageHandler(NetMessageType type, NetworkMessageDelegate callback,
            NetworkMessageID id)
        {
            // Stored even when the registration is queued, so that OnClientConnected can register
            // this type on later connections.
            clientDelegates[type] = callback;
            if (!netService.IsConnected())
            {
                unregisteredMessages.Add(new UnregisterMessage(NETWORK_MODE.CLIENT, id, type, callback));
                return;
            }

            netService.Connection.RegisterHandler((short) type, callback);
        }

        private void AddHandler(NetMessageType type, RegisteredHandler handler)
        {
            if (!NetMessageAlreadyRegistered(type))
            {
                clientHandlers[type] = new List<RegisteredHandler>();
            }

            clientHandlers[type].Add(handler);
        }

        private bool NetMessageAlreadyRegistered(NetMessageType type)
        {
            return clientHandlers.ContainsKey(type);
        }

        public void ServerSendMessageToAll(NetMessageType type, BaseNetMessage message)
        {
            SendToAll(type, message);
        }

        public void ServerSendMessageToClient(NetworkConnection client, NetMessageType type, BaseNetMessage message)
        {
            // With no connection the send is skipped.
            if (client.IsNull() || client.connectionId.IsNull())
            {
                return;
            }

            NetworkServer.SendToClient(client.connectionId, (short) type, message);
        }

        public void ServerSendMessageToOthers(NetMessageType type, BaseNetMessage message)
        {
            // Leaves out netService.Connection, this station's own client, through the id match in
            // SendToOthers.
            SendToOthers(type, message, netService.Connection);
        }

        public void RegisterServerMessageHandler(NetMessageType type, NetworkMessageDelegate callback)
        {
            if (!netService.IsConnected())
            {
                // Queued with a new id that nothing else refers to. Because serverHandlers lists
                // only real registrations, UnRegisterServerMessageHandler cannot remove a queued
                // entry.
                unregisteredMessages.Add(new UnregisterMessage(NETWORK_MODE.HOST, NetworkMessageID.Create(), type,
                    callback));
                return;
            }

            serverHandlers[type] = callback;
            NetworkServer.RegisterHandler((short) type, callback);
        }

        public void UnRegisterServerMessageHandler(NetMessageType type)
        {
            // Types that were never registered on the server are ignored.
            if (!serverHandlers.ContainsKey(type))
            {
                return;
            }

            serverHandlers.Remove(type);
            NetworkServer.UnregisterHandler((short) type);
        }

        public void RegisterServerBroadcastAll<T>(NetMessageType netMessageType) where T : BaseNetMessage, new()
        {
            RegisterServerMessageHandler(netMessageType, ServerToAll<T>(netMessageType));
        }

        public void RegisterServerBroadcastOthers<T>(NetMessageType netMessageType) where T : BaseNetMessage, new()
        {
            RegisterServerMessageHandler(netMessageType, ServerToOthers<T>(netMessageType));
        }

        private NetworkMessageDelegate ServerToAll<T>(NetMessageType netMessageType) where T : BaseNetMessage, new()
        {
            return msg => SendToAll(netMessageType, msg.ReadMessage<T>());
        }

        private NetworkMessageDelegate ServerToOthers<T>(NetMessageType netMessageType) where T : BaseNetMessage, new()
        {
            // The relay skips msg.conn, the sender. For example, a PI_CLOSED from one station
            // reaches every other connection but does not come back to it.
            return msg => SendToOthers(netMessageType, msg.ReadMessage<T>(), msg.conn);
        }

        private static void SendToAll(NetMessageType type, BaseNetMessage message)
        {
            NetworkServer.SendToAll((short) type, message);
        }

        private void SendToOthers(NetMessageType netMessageType, BaseNetMessage msg, NetworkConnection conn)
        {
            // Excludes the given connection by its id, which the host's own client shares with its
            // server-side connection.
            foreach (NetworkConnection connection in NetworkServer.connections)
            {
                // A null conn excludes nothing, so the message goes to every connection. Null
                // entries are passed on to ServerSendMessageToClient, which skips them.
                if (connection.IsNotNull() && conn.IsNotNull() && connection.connectionId == conn.connectionId)
                {
                    continue;
                }

                ServerSendMessageToClient(connection, netMessageType, msg);
            }
        }

        #region ErrorMessagement

        public event Action<NetError> onNetError;

        private void RegisterErrorMessage()
        {
            // Registers both the relay of PI_ERROR to the other connections and this station's own
            // callback, and keeps the callback's id for later removal.
            RegisterServerBroadcastOthers<ErrorNetMessage>(NetMessageType.PI_ERROR);
            errorMessage = RegisterClientMessageHandler<ErrorNetMessage>(NetMessageType.PI_ERROR,
                NetOnError);
        }

        private void UnRegisterErrorMessage()
        {
            UnRegisterServerMessageHandler(NetMessageType.PI_ERROR);
            UnRegisterClientMessageHandler(errorMessage);
        }

        private void NetOnError(BaseNetMessage netmsg)
        {
            var message = netmsg as ErrorNetMessage;
            // The popup shows before the onNetError listeners run, whatever the error id is.
            guiService.ShowConfigurationNoAvailablePopup();

            if (onNetError.IsNotNull())
            {
                onNetError.Invoke(message.errorId);
            }
        }

        public void ClientSendErrorMessage(NetError errorId)
        {
            // Goes to the server, whose relay passes it to the other connections but not back to
            // this one.
            ClientSendMessageToServer(NetMessageType.PI_ERROR, new ErrorNetMessage(errorId));
        }

        #endregion

        private void InitLog()
        {
            // Must run before OnExerciseReceived, which logs through this logger.
            logger = LogManager.Instance.GetLogger();
        }
    }
}
