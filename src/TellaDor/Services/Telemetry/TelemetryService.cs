using System.Collections.Generic;
using System.Linq;
using TellaDor.Log;
using Zenject;

namespace TellaDor.Services.Telemetry
{
    /// <summary>
    /// The scene's live telemetry: the columns of TelemetryConfig over the data bus, less those the
    /// main vehicle's telemetry filter leaves out. Its header and then one line of values each frame
    /// are written as traces of the persistent service (the telemetry file), columns separated by
    /// ';'; the values are read by id, also through the global telemetry service, which holds it
    /// from the exercise's start to its end.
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

        private List<TelemetryData> columns;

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
            columns = null;
        }
    }
}
