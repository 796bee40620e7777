using System;
using TellaDor.Log;
using TellaDor.Services.Telemetry;

namespace TellaDor.Services
{
    /// <summary>
    /// Global access to telemetry: reads go to the scene telemetry service subscribed at the time
    /// (none: every value reads 0 and TryGetValue fails), and its readiness is told to the
    /// listeners of the global service, which outlive the scenes.
    /// </summary>
    public class GlobalTelemetryService : IGlobalTelemetryService
    {
        private IExtendedLogger logger = LogManager.Instance.GetLogger();
        private readonly string logTag = typeof(GlobalTelemetryService).ToString();

        private ITelemetryService sceneTelemetryService;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public event Action OnSceneTelemetryServiceReady;
        public event Action OnSceneTelemetryServiceNoReady;

        /// <summary>
        /// The dashboard data of the vehicle shown, set by the telemetry panel that loads it.
        /// </summary>
        public HUDVehicleData VehicleInfo { get; set; }

        public void GlobalInitialization()
        {
            IsServiceReady = true;
            if (OnServiceReady != null)
            {
                OnServiceReady(this);
            }
        }

        public float GetValue(TelemetryId id)
        {
            return AmSubscribedToService() ? sceneTelemetryService.GetValue(id) : 0f;
        }

        public bool TryGetValue(TelemetryId id, out float value)
        {
            if (AmSubscribedToService())
            {
                return sceneTelemetryService.TryGetValue(id, out value);
            }
            value = 0f;
            return false;
        }

        /// <summary>
        /// True once the subscribed scene service is ready to be read.
        /// </summary>
        public bool AmSubscribedToService()
        {
            return sceneTelemetryService != null && sceneTelemetryService.IsServiceReady;
        }

        /// <summary>
        /// Replaces the service held before. A service not ready yet is told as ready when it
        /// reports so.
        /// </summary>
        public void SubscribeTelemetryService(ITelemetryService telemetryService)
        {
            logger.Log(logTag, "Scene telemetry service subscribed: " + telemetryService.ServiceName);
            UnsubscribeTelemetryService();
            sceneTelemetryService = telemetryService;
            if (telemetryService.IsServiceReady)
            {
                NotifySceneServiceReady(telemetryService);
            }
            else
            {
                telemetryService.OnServiceReady += NotifySceneServiceReady;
            }
        }

        public void UnsubscribeTelemetryService()
        {
            if (sceneTelemetryService == null)
            {
                return;
            }
            sceneTelemetryService.OnServiceReady -= NotifySceneServiceReady;
            sceneTelemetryService = null;
            if (OnSceneTelemetryServiceNoReady != null)
            {
                OnSceneTelemetryServiceNoReady();
            }
        }

        private void NotifySceneServiceReady(IService service)
        {
            service.OnServiceReady -= NotifySceneServiceReady;
            if (OnSceneTelemetryServiceReady != null)
            {
                OnSceneTelemetryServiceReady();
            }
        }
    }
}
