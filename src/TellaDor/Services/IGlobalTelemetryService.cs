/*
 * Global telemetry access. A scene telemetry service is subscribed or unsubscribed, readiness
 * events report its state, and values are read by TelemetryId through GetValue or TryGetValue.
 */
using System;
using TellaDor.Services.Telemetry;


namespace TellaDor.Services
{
    public interface IGlobalTelemetryService : IGlobalService
    {
        event Action OnSceneTelemetryServiceReady;

        event Action OnSceneTelemetryServiceNoReady;

        float GetValue(TelemetryId id);

        bool TryGetValue(TelemetryId id, out float value);

        bool AmSubscribedToService();

        void SubscribeTelemetryService(ITelemetryService telemetryService);

        void UnsubscribeTelemetryService();
        
        HUDVehicleData VehicleInfo { get; }
    }
}
