/*
 * Looks up the vehicle chosen for the exercise and holds it in UserVehicleStaticInfo for other
 * services. InitializeInScene reads the vehicle type key from the context service's exercise
 * parameters and asks the vehicle database for the matching entry. It then raises either
 * OnServiceReady or OnServiceFailed with an error code. FinalizeInScene drops the entry, while
 * OnExerciseEndInScene only clears the ready flag.
 */
using TellaDor;
using TellaDor.Services;
using VehicleDatabase;

namespace VehicleFactory
{
    /// <summary>
    /// Reads the exercise's vehicle type (a menu key) from the session's exercise parameters and finds
    /// its set-up in the vehicle database. A key the catalogue does not hold fails the service.
    /// </summary>
    public class VehicleConfigurationParserService : AbstractService, IVehicleConfigurationParserService
    {
        private readonly IContextService contextService;
        private readonly IVehicleDatabaseService databaseService;
        private readonly string logTag = "Vehicle Configuration Parser";

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        public VehicleConfigurationParserService(ServiceHelper serviceHelper, IContextService contextService,
            IVehicleDatabaseService databaseService) : base(serviceHelper)
        {
            this.contextService = contextService;
            this.databaseService = databaseService;
        }

        public UserVehicleHelper UserVehicleStaticInfo { get; private set; }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // When CheckInstance returns true, the service fails with the instanced-twice code and
            // leaves the entry it already holds.
            if (CheckInstance())
            {
                if (OnServiceFailed != null)
                    OnServiceFailed(this, ErrorCodes.GROUP_SERVICES, ErrorCodes.CODE_SERVICES_INSTANCED_TWICE,
                        string.Format(SERVICE_INITIALIZED_TWICE_ERRMSG, ServiceName));
                return;
            }

            string menuKey;
            // TryGetValue leaves menuKey null when the parameter is missing, and a null or empty
            // key skips the database call. A missing parameter and an unknown key therefore both
            // end in the failure below.
            contextService.CurrentExerciseParameteres.TryGetValue(ExerciseParamKeys.PARAM_VEHICLE_TYPE, out menuKey);
            UserVehicleStaticInfo = string.IsNullOrEmpty(menuKey) ? null : databaseService.GetByMenuKey(menuKey);
            if (UserVehicleStaticInfo == null)
            {
                string message = string.Format("Vehicle type '{0}' not found in the vehicle database", menuKey);
                logger.LogError(logTag, message);
                // Each event is raised only when something is subscribed to it; either way the
                // method stops here.
                if (OnServiceFailed != null)
                    OnServiceFailed(this, ErrorCodes.GROUP_VEHICLE_FACTORY, ErrorCodes.CODE_VEHICLEFACTORY_DATABASE_NOT_FOUND, message);
                return;
            }

            logger.Log(logTag, "Vehicle type: " + menuKey);
            IsServiceReady = true;
            if (OnServiceReady != null)
                OnServiceReady(this);
        }

        public void FinalizeInScene()
        {
            UserVehicleStaticInfo = null;
        }

        public void OnExerciseEndInScene()
        {
            IsServiceReady = false;
        }
    }
}
