using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TellaDor.Log;
using TellaDor.Services.Network.Messages;
using TellaDor.SimulatorModes;
using UnityEngine.Networking;
using Zenject;

namespace TellaDor.Services.Telemetry
{
    /// <summary>
    /// The scene's live telemetry: the columns of TelemetryConfig over the data bus, less those the
    /// main vehicle's telemetry filter leaves out. Its header and then one line of values each frame
    /// are written as traces of the persistent service (the telemetry file), columns separated by
    /// ';'; the values are read by id, also through the global telemetry service, which holds it
    /// from the exercise's start to its end. The station answers the other's TELEMETRY_REQUEST with
    /// its values by id (TELEMETRY); the instructor's asks each frame and reads the answer's values,
    /// so its panels show the trainee's vehicle.
    /// </summary>
    public class TelemetryService : ITelemetryService, IPersistent, ITickable
    {
        private IExtendedLogger logger = LogManager.Instance.GetLogger();
        private readonly string logTag = typeof(TelemetryService).ToString();

        [Inject]
        private IDataBusService busService;

        [Inject]
        private IPersistentService persistentService;

        [Inject]
        private VehicleDynamics.IVehicleService vehicleService;

        [Inject]
        private IGlobalTelemetryService globalTelemetryService;

        [Inject]
        private INetworkMessageService netMessageService;

        [Inject]
        private ISimulatorModes simulatorModes;

        private static readonly TelemetryId[] allIds = typeof(TelemetryId).GetFields(BindingFlags.Public | BindingFlags.Static)
            .Select(field => (TelemetryId)field.GetValue(null)).ToArray();

        private List<TelemetryData> columns;

        private NetworkMessageID telemetryMessage;

        /// <summary>
        /// The other station's last values by id, at the instructor (null elsewhere).
        /// </summary>
        private Dictionary<int, float> remoteValues;

        public string ServiceName { get { return "TelemetryService"; } }
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        /// <summary>
        /// The line written by the last trace: the header, then the latest values.
        /// </summary>
        public string PersistentRepresentation { get; private set; }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            columns = TelemetryConfig.GetConfig(busService, vehicleService.StaticInfo.TelemetryFilter).ToList();
            logger.Log(logTag, "Telemetry columns: " + columns.Count);
            PersistentRepresentation = string.Join(";", columns.Select(column => column.ToHeaderString()));
            persistentService.WriteTrace(this);
            netMessageService.RegisterServerMessageHandler(NetMessageType.TELEMETRY_REQUEST, SendTelemetry);
            if (simulatorModes.IsInstructorMode())
            {
                remoteValues = new Dictionary<int, float>();
                telemetryMessage = netMessageService.RegisterClientMessageHandler<TelemetryNetMessage>(NetMessageType.TELEMETRY,
                    message => remoteValues = ((TelemetryNetMessage)message).GetData());
            }

            IsServiceReady = true;
            if (OnServiceReady != null)
            {
                OnServiceReady(this);
            }
            globalTelemetryService.SubscribeTelemetryService(this);
        }

        public void Tick()
        {
            if (!IsServiceReady)
            {
                return;
            }
            PersistentRepresentation = string.Join(";", columns.Select(column => column.ToValueString()));
            persistentService.WriteTrace(this);
            if (remoteValues != null)
            {
                netMessageService.ClientSendMessageToServer(NetMessageType.TELEMETRY_REQUEST);
            }
        }

        /// <summary>
        /// Answers the asking station with the values of this station's columns.
        /// </summary>
        private void SendTelemetry(NetworkMessage request)
        {
            var message = new TelemetryNetMessage();
            foreach (TelemetryId id in allIds)
            {
                float value;
                if (TryGetLocalValue(id, out value))
                {
                    message.AddData(id.Id, value);
                }
            }
            netMessageService.ServerSendMessageToClient(request.conn, NetMessageType.TELEMETRY, message);
        }

        public float GetValue(TelemetryId id)
        {
            float value;
            TryGetValue(id, out value);
            return value;
        }

        /// <summary>
        /// Fails, with 0, for a column the vehicle's filter left out or before the exercise starts.
        /// </summary>
        public bool TryGetValue(TelemetryId id, out float value)
        {
            if (remoteValues != null)
            {
                return remoteValues.TryGetValue(id.Id, out value);
            }
            return TryGetLocalValue(id, out value);
        }

        private bool TryGetLocalValue(TelemetryId id, out float value)
        {
            TelemetryData column = IsServiceReady ? columns.FirstOrDefault(data => data == TelemetryConfig.GetDataForId(id)) : null;
            value = ObjectUtil.IsNotNull(column) ? column.ToValueFloat() : 0f;
            return ObjectUtil.IsNotNull(column);
        }

        public void OnExerciseEndInScene()
        {
            IsServiceReady = false;
            globalTelemetryService.UnsubscribeTelemetryService();
        }

        public void FinalizeInScene()
        {
            netMessageService.UnRegisterServerMessageHandler(NetMessageType.TELEMETRY_REQUEST);
            if (remoteValues != null)
            {
                netMessageService.UnRegisterClientMessageHandler(telemetryMessage);
                remoteValues = null;
            }
            columns = null;
        }
    }
}
