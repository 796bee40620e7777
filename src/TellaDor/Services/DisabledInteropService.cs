using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Log;
using TellaDor.Services.Interop;

namespace TellaDor.Services {
    public class DisabledInteropService : IInteropService {
        /// <summary>
        /// The same instance goes to every subscriber on every call, since nothing creates a fresh
        /// result per operation.
        /// </summary>
        IInterOpResult result = new InterOpResult((int)ReturnCodes.EXECUTION_SUCESSFUL,"Message OK",false);

        public event InteropOperationResult OnInteropResult;
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public IConnectionManager ConnectionManager {
            get { return null; }
        }

        public void GlobalInitialization() {
            // An event with no subscribers is null, and invoking it would throw, hence the check.
            if (OnServiceReady != null) {
                OnServiceReady(this);
            }
        }

        public virtual string ServiceName {
            get { return this.GetType().ToString(); }
        }

        /// <summary>
        /// True even before GlobalInitialization runs.
        /// </summary>
        public bool IsServiceReady {
            get { return true; }
        }

        public void CheckSystem() {
            SendNotification();
        }

        public void InitialLogin() {
            SendNotification();
        }

        public void Login(IStudent student, IInstructor instructor) {
            SendNotification();
        }

        public void Logout() {
            SendNotification();
        }

        public void BeginExercise() {
            SendNotification();
        }

        public void EndExercise(IExerciseResult exerciseResults) {
            SendNotification();
        }

        public void SendUserPhoto(IStudent student) {
            SendNotification();
        }

        private void SendNotification() {
            if (OnInteropResult != null) {
                OnInteropResult(result);
            }
        }

        public void Dispose() {
        }

        public void Register(WS ws) {
        }
    }
}
