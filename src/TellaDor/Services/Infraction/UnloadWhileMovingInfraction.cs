/*
 * Detects cargo unloading while the dumper is leaving. The mining operations service is optional:
 * without it, Init returns early and the component stays disabled. Otherwise Init stores the cargo
 * manager's sand and rock counters as a baseline. Each frame, Update flags any change in them
 * while the dumper leaves, feeds that to a FilteredSignalEdge and refreshes the baseline.
 */
using Zenject;
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.Services.Infraction
{
    public class UnloadWhileMovingInfraction : InfractionMonobehaviour
    {
        private float prevSandUnloadedOnDumper;
        private float prevRocksUnloadedOnDumper;
        private FilteredSignalEdge flankedUnloadWhileMoving;
        private IMiningOperationsService miningOperationService;
        private ISceneryCargoManager sceneryCargoManager;
        private CargoDumperSpawnerManager dumperSpawner;
        private IOrchestrator _orchestrator;

        [Inject]
        void Inject([InjectOptional]IMiningOperationsService miningOperationService, IOrchestrator orchestrator)
        {
            this.miningOperationService = miningOperationService;
            _orchestrator = orchestrator;
            enabled = false;
        }

        public override void Init()
        {
            // Leaves _initialized false and the filter null, so Update and IsInfringing stay
            // inert.
            if (miningOperationService == null) return;
            flankedUnloadWhileMoving = new FilteredSignalEdge(0.1f, 0.1f);
            flankedUnloadWhileMoving.OnHigh += this.OnUnloadWhileMovingDetected;
            this.sceneryCargoManager = miningOperationService.GetCargoManager();
            this.dumperSpawner = miningOperationService.GetCargoDumperSpawnerManager();
            // Taking the baseline here keeps the first Update from reading the starting counters
            // as a change.
            prevSandUnloadedOnDumper = sceneryCargoManager.SandUnloadedOnDumper;
            prevRocksUnloadedOnDumper = sceneryCargoManager.RocksUnloadedOnDumper;
            enabled = true;
            _initialized = true;
        }

        private void OnUnloadWhileMovingDetected()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            if (!_initialized) return;
            bool isMoving = dumperSpawner.DumperIsLeaving;
            // Any difference counts, increase or decrease; for example 12.0 to 12.5 sand gives
            // true.
            bool unloading = sceneryCargoManager.SandUnloadedOnDumper != prevSandUnloadedOnDumper || sceneryCargoManager.RocksUnloadedOnDumper != prevRocksUnloadedOnDumper;
            bool movingAndUnloading = isMoving && unloading;
            flankedUnloadWhileMoving.Update(movingAndUnloading);
            // Storing the new values every frame means a change is seen on one frame only, until
            // the counters move again.
            prevSandUnloadedOnDumper = sceneryCargoManager.SandUnloadedOnDumper;
            prevRocksUnloadedOnDumper = sceneryCargoManager.RocksUnloadedOnDumper;
        }

        public override bool IsInfringing()
        {
            return flankedUnloadWhileMoving != null && flankedUnloadWhileMoving.RawSignal;
        }

        public override void Dispose()
        {
            // The null check covers an Init that returned early before creating the filter.
            if (_initialized && flankedUnloadWhileMoving != null)
                 flankedUnloadWhileMoving.OnHigh -= this.OnUnloadWhileMovingDetected;
            base.Dispose();
        }
    }

}
