/*
 * Turns the vehicle found by the configuration parser into a VehicleFactory for the motor vehicle
 * and one for each trailer. InitializeInScene looks up every vehicle's pieces in the database,
 * builds the factories, and then starts loading each distinct set of pieces through the spawn
 * service. OnVehicleLoaded counts the callbacks down and raises OnServiceReady when the last one
 * arrives. FinalizeInScene disposes the loaded pieces, and OnExerciseEndInScene only clears the
 * ready flag.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor;
using TellaDor.Services;
using VehicleDatabase;
using Zenject;

namespace VehicleFactory
{
    /// <summary>
    /// Builds one factory for the exercise's motor vehicle and one per trailer, from the pieces the
    /// database holds for them, and is ready once every piece is loaded through the spawn service.
    /// </summary>
    public class VehicleFactoryService : AbstractService, IVehicleFactoryService
    {
        private readonly IVehicleConfigurationParserService parserService;
        private readonly IVehicleDatabaseService databaseService;
        private readonly ISpawnService spawnService;
        private readonly DiContainer container;
        private readonly string logTag = "Vehicle Factory";

        /// <summary>
        /// Holds the distinct piece sets being loaded. FinalizeInScene disposes exactly these, so a
        /// set shared by several trailers is disposed once.
        /// </summary>
        private List<VehiclePiecesCollection.Pieces> vehiclesToLoad;
        /// <summary>
        /// Counts down from the number of distinct piece sets; the service becomes ready when the
        /// count reaches zero.
        /// </summary>
        private int remainingVehiclesToBeLoaded;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        public VehicleFactoryService(ServiceHelper serviceHelper, IVehicleConfigurationParserService parserService,
            IVehicleDatabaseService databaseService, ISpawnService spawnService, DiContainer container) : base(serviceHelper)
        {
            this.parserService = parserService;
            this.databaseService = databaseService;
            this.spawnService = spawnService;
            this.container = container;
        }

        public UserVehicleHelper UserVehicleStaticInfo { get; private set; }

        public VehicleFactory MotorVehicleFactory { get; private set; }

        public List<VehicleFactory> TrailerFactories { get; private set; }

        /// <summary>
        /// Runs after the parser, whose set-up it builds.
        /// </summary>
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (CheckInstance())
            {
                if (OnServiceFailed != null)
                    OnServiceFailed(this, ErrorCodes.GROUP_SERVICES, ErrorCodes.CODE_SERVICES_INSTANCED_TWICE,
                        string.Format(SERVICE_INITIALIZED_TWICE_ERRMSG, ServiceName));
                return;
            }

            UserVehicleStaticInfo = parserService.UserVehicleStaticInfo;
            var piecesCollection = databaseService.PiecesCollection;
            var motorVehiclePieces = piecesCollection.GetById(UserVehicleStaticInfo.MotorVehicle.Id);
            var trailersPieces = UserVehicleStaticInfo.Trailers.Select(trailer => piecesCollection.GetById(trailer.Id)).ToList();
            // A single missing piece set fails the whole service before any factory is built or
            // any loading starts. For example, if the motor vehicle is found but one of two
            // trailers is missing, the service still fails and the factory properties stay as they
            // were.
            if (motorVehiclePieces == null || trailersPieces.Any(pieces => pieces == null))
            {
                string message = string.Format("The pieces of vehicle {0} are not in the vehicle database", UserVehicleStaticInfo.MenuKey);
                logger.LogError(logTag, message);
                if (OnServiceFailed != null)
                    OnServiceFailed(this, ErrorCodes.GROUP_VEHICLE_FACTORY, ErrorCodes.CODE_VEHICLEFACTORY_DATABASE_NOT_FOUND, message);
                return;
            }

            MotorVehicleFactory = new VehicleFactory(motorVehiclePieces, container);
            // Builds one factory per trailer entry, in the entries' order, even when two entries
            // share their pieces.
            TrailerFactories = trailersPieces.Select(pieces => new VehicleFactory(pieces, container)).ToList();

            // A trailer that appears twice shares its pieces, which are loaded once.
            vehiclesToLoad = new[] { motorVehiclePieces }.Concat(trailersPieces).Distinct().ToList();
            // The count is set before the first Setup call, so a callback that arrives during
            // Setup is counted against the full total. For example, a motor vehicle with two
            // trailers of the same type gives two distinct sets, so the service becomes ready on
            // the second callback.
            remainingVehiclesToBeLoaded = vehiclesToLoad.Count;
            foreach (var pieces in vehiclesToLoad)
            {
                pieces.Setup(spawnService, OnVehicleLoaded);
            }
        }

        private void OnVehicleLoaded(VehiclePiecesCollection.Pieces pieces)
        {
            remainingVehiclesToBeLoaded--;
            if (remainingVehiclesToBeLoaded == 0)
            {
                logger.Log(logTag, "Vehicle pieces loaded");
                IsServiceReady = true;
                if (OnServiceReady != null)
                    OnServiceReady(this);
            }
        }

        public void FinalizeInScene()
        {
            // Does nothing when loading never started or the pieces were already disposed. Setting
            // the list to null afterwards makes a second call do nothing as well.
            if (vehiclesToLoad == null) return;
            foreach (var pieces in vehiclesToLoad)
            {
                pieces.Dispose();
            }
            vehiclesToLoad = null;
        }

        public void OnExerciseEndInScene()
        {
            IsServiceReady = false;
        }
    }
}
