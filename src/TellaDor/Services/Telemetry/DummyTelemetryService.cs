/*
 * ITelemetryService that collects no data: initializing marks it ready and raises OnServiceReady
 * at once, GetValue answers 0 for any id, and OnServiceFailed is never raised.
 */
namespace TellaDor.Services.Telemetry
{
    public class DummyTelemetryService : ITelemetryService {
        public string ServiceName {
            get { return "FakeTelemetryService"; }
        }
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration) {
            IsServiceReady = true;
            // The null check skips the invoke when no handler is attached.
            if (ObjectUtil.IsNotNull(OnServiceReady)) {
                OnServiceReady.Invoke(this);
            }
        }

        public float GetValue(TelemetryId id) {
            return 0;
        }
        public void FinalizeInScene() {
        }

        public void Dispose() {
        }
        public void OnExerciseEndInScene() {
        }

        /// <summary>
        /// Fails for every id and leaves -1 in value.
        /// </summary>
        public bool TryGetValue(TelemetryId id, out float value) {
            value = -1;
            return false;
        }
    }
}
