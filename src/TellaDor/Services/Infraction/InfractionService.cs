/*
 * Builds the infraction set of an exercise and passes its events on. InitializeInScene creates the
 * Infractions object through the factory and filters its child behaviours by the vehicle's and
 * scenery's filters, disposing the excluded ones. When the orchestrator finishes loading, each
 * kept infraction is subscribed, registered, activated and initialized. Each infraction event
 * becomes an InfractionEventData with its result text and goes to subscribers. Vehicle spawning
 * switches the registered infractions off and back on, and exercise end unsubscribes them and
 * disposes every child behaviour.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.Services.Infraction;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class InfractionService : AbstractService, IInfractionService
    {
        [Inject]
        private IVehicleService vehicleService;

        [Inject]
        private ISceneryService sceneryService;

        [Inject]
        private IOrchestrator orchestrator;

        [Inject]
        private IConfiguration configuration;

        /// <summary>
        /// Registered infractions by id; two kept behaviours sharing an id make Add throw.
        /// </summary>
        private Dictionary<InfractionId, IInfraction> _infractions = new Dictionary<InfractionId, IInfraction>();
        private Infractions infractions;

         /// <summary>
         /// Computed in InitializeInScene and consumed once loading completes.
         /// </summary>
         IEnumerable<IInfraction> _filteredInfractions;

        [Inject]
        private IFactory<Infractions> _infractionFactory;

        #region Constructor

        public InfractionService(ServiceHelper serviceHelper)
            : base(serviceHelper)
        {
        }

        #endregion

        #region IService implementation

        public override event ServiceReady OnServiceReady;

        public override event ServiceInitializationFailed OnServiceFailed;

        /// <summary>
        /// Private, so outside code reaches it only through SubscribeAnyInfraction and
        /// UnSubscribeAnyInfraction.
        /// </summary>
        private event Action<InfractionEventData> OnAnyInfraction;

        #endregion

        #region ISceneService

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (CheckInstance())
            {
                if (OnServiceFailed != null)
                {
                    OnServiceFailed(this, ErrorCodes.GROUP_SERVICES, ErrorCodes.CODE_SERVICES_INSTANCED_TWICE, string.Format(SERVICE_INITIALIZED_TWICE_ERRMSG, ServiceName));
                }
                return;
            }
            infractions = _infractionFactory.Create();
            // Initialize creates the list that AddInfractionEnabled later fills.
            infractions.Initialize();

            // Filtering runs now, before loading completes, so excluded behaviours are disposed
            // before any infraction is initialized.
            _filteredInfractions = GetFilteredInfractions();

            // Se hace un registro en el callback de la carga de ficheros JSON (y activación de MonoBehaviour ) para 
            //      que se puedan ser instaciados los objetos de tipo INfraction BEHAVIOUR: 
            orchestrator.OnLoadComplete += StartInfractionService;

            vehicleService.OnStartSpawn += OnStartVehicleSpawned;
            vehicleService.OnCompletedSpawn += OnCompletedVehicleSpawned;

            // Ready is reported before any infraction is registered; Count returns 0 until loading
            // completes.
            NotifyIsReady();
        }

        private void OnStartVehicleSpawned()
        {
            // Only registered infractions are switched off; filtered-out ones stay as they are.
            foreach (IInfraction infraction in _infractions.Values)
            {
                if (infraction is InfractionMonobehaviour)
                {
                    (infraction as InfractionMonobehaviour).gameObject.SetActive(false);
                }
            }
        }

        private void OnCompletedVehicleSpawned()
        {
            foreach (IInfraction infraction in _infractions.Values)
            {
                if (infraction is InfractionMonobehaviour)
                {
                    (infraction as InfractionMonobehaviour).gameObject.SetActive(true);
                }
            }
        }

        private void StartInfractionService()
        {
            // Unsubscribes first, so a later load completion can't register the same ids again,
            // which would make the dictionary Add throw.
            orchestrator.OnLoadComplete -= StartInfractionService;
            InitInfractionList();
        }

        public void FinalizeInScene()
        {
            // Drops the registry; the spawn handlers stay attached until OnExerciseEndInScene.
            _infractions.Clear();
            _infractions = null;
        }

        /// <summary>
        /// Requiere que se haya realizado la llamada intermedia a JSON_configurations para que funcione
        /// </summary>
        private void InitInfractionList()
        {
            foreach (IInfraction infraction in _filteredInfractions)
            {
                // Init comes last, so the handler is attached and the object is active before the
                // infraction can fire.
                infraction.OnInfraction += OnInfraction;

                _infractions.Add(infraction.infractionId, infraction);
                (infraction as InfractionMonobehaviour).gameObject.SetActive(true);
                // The setter ignores its value and adds one, so this still counts one per kept
                // infraction; with three kept, the count ends at 3.
                infractions.InfractionsTypeCount++;
                infractions.AddInfractionEnabled(infraction.infractionId);
                infraction.Init();
            }
        }

        private IEnumerable<IInfraction> GetFilteredInfractions()
        {
            // Inactive children are included.
            InfractionMonobehaviour[] infractionBehaviours = infractions.gameObject.GetComponentsInChildren<InfractionMonobehaviour>(true);

            InfractionFilter vehicleFilter = this.vehicleService.StaticInfo.InfractionFilter;
            InfractionFilter sceneryFilter = this.sceneryService.SceneryData.InfractionFilter;
            // When both filters are missing or empty, every behaviour is kept as is.
            if (ObjectUtil.IsNull(vehicleFilter) || !vehicleFilter.notApplicableInfractions.Any())
            {
                if (ObjectUtil.IsNull(sceneryFilter) || !sceneryFilter.notApplicableInfractions.Any())
                {
                    return infractionBehaviours;
                }
            }

            List<IInfraction> filteredInfractions = new List<IInfraction>();
            // Past the early return at least one filter is non-empty, so this list ends non-null;
            // with vehicle [A] and scenery [B] it becomes [A, B].
            List<InfractionId> notApliacbleInfractions = null;
            if (ObjectUtil.IsNotNull(vehicleFilter) && vehicleFilter.notApplicableInfractions.Any())
            {
                notApliacbleInfractions = vehicleFilter.notApplicableInfractions;
            }
            if (ObjectUtil.IsNotNull(sceneryFilter) && sceneryFilter.notApplicableInfractions.Any())
            {
                if (ObjectUtil.IsNotNull(notApliacbleInfractions))
                {
                    notApliacbleInfractions = notApliacbleInfractions.Concat(sceneryFilter.notApplicableInfractions).ToList();
                }
                else
                {
                    notApliacbleInfractions = sceneryFilter.notApplicableInfractions;
                }
            }

            foreach (InfractionMonobehaviour infraction in infractionBehaviours)
            {
                // Excluded behaviours are disposed here and never reach InitInfractionList.
                if (notApliacbleInfractions.Any(id => id == infraction.infractionId))
                {
                    infraction.Dispose();
                    continue;
                }
                filteredInfractions.Add(infraction);
            }
            return filteredInfractions;
        }

        private void OnInfraction(IInfraction obj)
        {
            InfractionEventData infractionEventData = null;
            // Only Infraction and Praxis produce data; other categories leave it null and nothing
            // is sent.
            if (obj.Category == Category.Infraction)
            {
                // The result text is looked up by the id padded to three digits; for example, an
                // id of 7 becomes "007". Infractions use the RESULTS_INFRACTIONS table and Praxis uses
                // RESULTS_PRAXIS_ERROR.
                infractionEventData = new InfractionEventData(obj.infractionId, obj.Category, obj.EventCount,
                    configuration.ResultsParametersDB.Parameters.Find(x => x.key.Equals("RESULTS_INFRACTIONS")).GetDescriptionById(((int)obj.infractionId).ToString("000")));
            }
            else if (obj.Category == Category.Praxis)
            {
                infractionEventData = new InfractionEventData(obj.infractionId, obj.Category, obj.EventCount,
                    configuration.ResultsParametersDB.Parameters.Find(x => x.key.Equals("RESULTS_PRAXIS_ERROR")).GetDescriptionById(((int)obj.infractionId).ToString("000")));
            }

            if (ObjectUtil.IsNotNull(OnAnyInfraction) && ObjectUtil.IsNotNull(infractionEventData))
            {
                OnAnyInfraction(infractionEventData);
            }
        }

        private void NotifyIsReady()
        {
            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        public int Count(Category category)
        {
            // Sums EventCount over registered infractions of the category; counts of 2 and 1 give
            // 3.
            return _infractions.Values.Where(infraction => infraction.Category == category).Sum(infraction => infraction.EventCount);
        }

        public void SubscribeAnyInfraction(Action<InfractionEventData> callback)
        {
            OnAnyInfraction += callback;
        }

        public void UnSubscribeAnyInfraction(Action<InfractionEventData> callback)
        {
            OnAnyInfraction -= callback;
        }

        public void OnExerciseEndInScene()
        {
            foreach (var infraction in _infractions)
            {
                IInfraction value = infraction.Value;

                value.OnInfraction -= OnInfraction;
            }
            // Covers all child behaviours, including inactive and filtered-out ones, not just
            // registered ones.
            InfractionMonobehaviour[] infractions = this.infractions.gameObject.GetComponentsInChildren<InfractionMonobehaviour>(true);
            foreach (InfractionMonobehaviour infraction in infractions)
            {
                infraction.gameObject.SetActive(false);
                infraction.Dispose();
            }
            IsServiceReady = false;
            // Spawn handlers are detached last, after every infraction is off.
            this.vehicleService.OnStartSpawn -= OnStartVehicleSpawned;
            this.vehicleService.OnCompletedSpawn -= OnCompletedVehicleSpawned;
        }

        #endregion
    }
}
