





using System.Collections;

using System.Collections.Generic;



using UnityEngine;

using Zenject;

using Debug = UnityEngine.Debug;



using OldDebug = TellaDor;



namespace TellaDor.Services.Replay {

    /// <summary>The replay service sets up all the playback services</summary>

    public class ReplaySceneService : MonoService, ISceneReplayService {

        /// <summary>
        /// Passed to each ReplayPlayerController so players are created through the container.
        /// </summary>
        [Inject] private DiContainer container;



        [Inject] private IOrchestrator orchestrator;



        [Inject] private ISpawnService spawnService;



        [Inject] private ReplayFileManager replayFile;



        [Inject] private ReplayRegisteredAssetsManager registeredPrefabsManager;



        private ReplayRegisteredAsset RegisteredPrefabs;

        /// <summary>
        /// Written only through CurrentReplayIndex, whose setter clamps it.
        /// </summary>
        private int currentIndex;

        private bool isPlaying;

        private float currentTime;

        private readonly string logTag = "ReplayService";

        /// <summary>
        /// Keyed by the recorded instance id; a duplicate id in the file makes Add throw and stops
        /// caching.
        /// </summary>
        private Dictionary<int, ReplayPlayerController> replayControllers = new Dictionary<int, ReplayPlayerController>();



        public override event ServiceReady OnServiceReady;

        public override event ServiceInitializationFailed OnServiceFailed;



        /// <summary>

        /// Occurs when the replay progress.

        /// </summary>

        public event ReplayProgress OnReplayProgress;



        /// <summary>

        /// Gets the index of the current replay.

        /// </summary>

        /// <value>

        /// The index of the current replay.

        /// </value>

        public int CurrentReplayIndex {

            get { return currentIndex; }

            // Values below 10 are raised to 10, so index 0 to 9 can never be reached; for example
            // StartReplay(0f) plays from index 10.
            private set { currentIndex = value < 10 ? 10 : value; }

        }



        public SessionInfo CurrentReplayHeader {

            get {

                return replayFile.Session;

            }

        }



        /// <summary>

        /// Gets the replay step.

        /// </summary>

        /// <value>

        /// The replay step.

        /// </value>

        public float ReplayStep {

            get; private set;

        }



        /// <summary>

        /// Gets the current replay time.

        /// </summary>

        /// <value>

        /// The current replay time.

        /// </value>

        public float CurrentReplayTime {

            get { return currentTime; }

        }



        /// <summary>

        /// Gets the last replay time.

        /// </summary>

        /// <value>

        /// The last replay time.

        /// </value>

        public float LastReplayTime {

            get {

                // Example: a step of 0.02 and a last index of 500 give a last time of 10 seconds.
                return ReplayStep * LastReplayIndex;

            }

        }



        /// <summary>

        /// Gets the last replay index.

        /// </summary>

        /// <value>

        /// The last replay index.

        /// </value>

        public int LastReplayIndex { get; private set; }



        

        /// <summary>

        /// Gets or sets a value indicating whether this instance is playing.

        /// </summary>

        /// <value>

        /// <c>true</c> if this instance is playing; otherwise, <c>false</c>.

        /// </value>

        public bool IsPlaying {

            get { return isPlaying; }

            private set {

                isPlaying = value;

                // Every change of IsPlaying pauses or unpauses all controllers, even when the
                // value is unchanged.
                SetPause();

            }

        }



        /// <summary>

        /// Initializes this instance.

        /// </summary>

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration) {

            // A second instance reports failure and does no setup.
            if (CheckInstance()) {

                if (OnServiceFailed != null) OnServiceFailed(this, ErrorCodes.GROUP_SERVICES, ErrorCodes.CODE_SERVICES_INSTANCED_TWICE,

                        string.Format("Service {0} has been instanced twice", ServiceName));

                return;

            }

            // Caching reads the header from this reader, so without an open file nothing can be
            // rebuilt.
            if (!replayFile.IsOpen) {

                if (ObjectUtil.IsNotNull(OnServiceFailed)) OnServiceFailed(this, ErrorCodes.GROUP_REPLAY, ErrorCodes.CODE_REPLAY_READER_NULL, "binary_reader_null");

                return;

            }

            // Recorded objects already in the scene are removed before the file spawns its own
            // copies, so nothing appears twice.
            DeleteSceneReplayObjects();

            orchestrator.OnLoadComplete += OnOrchestratorLoaded;

            // Caching starts only after the runtime prefabs are registered, because spawning looks
            // prefabs up by replay id.
            registeredPrefabsManager.ApplyRuntimeRegister(OnRegistered);

        }



        private void DeleteSceneReplayObjects() {

            ReplayIdentity[] sceneObjects = FindObjectsOfType<ReplayIdentity>();

            for (int i = 0; i < sceneObjects.Length; i++) {

                // Objects whose name contains "Service" keep their ReplayIdentity and survive the
                // cleanup.
                if (sceneObjects[i].name.Contains("Service"))

                    continue;

                DestroyImmediate(sceneObjects[i].gameObject, false);

            }

            sceneObjects = null;

        }



        private void OnRegistered() {

            StartCoroutine(CacheReplayFile());

        }



        /// <summary>

        /// Signals the exercise end.

        /// </summary>

        public void OnExerciseEndInScene() {

        }



        /// <summary>

        /// Called when the scene is destroyed and is about to be replaced by a new one.

        /// </summary>

        public void FinalizeInScene() {

            foreach (ReplayPlayerController playerController in replayControllers.Values) {

                playerController.Destroy();

            }

            replayControllers.Clear();

            replayFile.CloseFile();

            orchestrator.OnLoadComplete -= OnOrchestratorLoaded;

        }



        /// <summary>Starts the replay.</summary>

        /// <param name="index">The index.</param>

        public void StartReplay(int index) {

            IsPlaying = true;

            GoToIndex(index);

        }



        /// <summary>

        /// Starts the replay.

        /// </summary>

        /// <param name="normalizedTime">The normalized time.</param>

        public void StartReplay(float normalizedTime) {

            // Pausing first keeps controllers from advancing while the index and time are moved.
            PauseReplay();

            // Example: a last index of 500 and a normalized time of 0.5 give index 250, which
            // currentTime then follows.
            CurrentReplayIndex = Mathf.FloorToInt(LastReplayIndex * normalizedTime);

            currentTime = CurrentReplayIndex * ReplayStep;

            StartReplay(CurrentReplayIndex);

        }



        /// <summary>

        /// Pauses the replay.

        /// </summary>

        public void PauseReplay() {

            IsPlaying = false;

        }



        /// <summary>

        /// Stops the replay.

        /// </summary>

        public void StopReplay() {

            IsPlaying = false;
        }



        private void SetPause() {

            if (!IsPlaying) {

                foreach (ReplayPlayerController playerController in replayControllers.Values) {

                    playerController.Pause();

                }

            } else {

                foreach (ReplayPlayerController playerController in replayControllers.Values) {

                    playerController.Unpause();

                }

            }

        }



        /// <summary>

        /// Goes to the index matching the normalized time.

        /// </summary>

        /// <param name="timeNormalized">The time in time range between 0 and 1.</param>

        public void GoToIndex(float timeNormalized) {

            // The normalized value is mapped to seconds and then to an index, so it yields the
            // same index as the time slider.
            CurrentReplayIndex = RealTimeToIndex(MathUtils.Scale(timeNormalized, 0, 1, 0, LastReplayTime));

            GoToIndex(CurrentReplayIndex);

        }



        private void GoToIndex(int index) {

            foreach (ReplayPlayerController playerController in replayControllers.Values) {

                playerController.Play(index);

            }
        }



        /// <summary>

        /// Cache a replay file.

        /// </summary>

        public IEnumerator CacheReplayFile() {

            // Prefabs are chosen by file version, so old recordings resolve against their own
            // asset set.
            RegisteredPrefabs = registeredPrefabsManager.GetAssetsForVersion(replayFile.Version);

            logger.Log(logTag, "Caching Replay File");

            int pauseIndex = 0;

            System.IO.BinaryReader reader = replayFile.Reader;

            // Header order is fixed: step as a float, last index as an int, then per-object
            // records until the "@EF" marker.
            ReplayStep = reader.ReadSingle();

            LastReplayIndex = reader.ReadInt32();

            string guid = reader.ReadString();

            while (ObjectUtil.IsNotNull(guid) && guid != "@EF") {

                GameObject go = RegisteredPrefabs.GetPrefabByReplayId(guid);

                // The instance id is read before the prefab check so the reader stays aligned with
                // the record layout.
                int instanceId = reader.ReadInt32();

                if (ObjectUtil.IsNull(go)) {

                    logger.LogError(logTag, string.Format("GameObject with replayID [{0}] not found",guid));

                    // A missing prefab ends caching here, so FinishInitialization never runs and
                    // the service never reports ready.
                    yield break;

                }

                GameObject spawnedGo = spawnService.Spawn(go);

                spawnedGo.GetComponent<ReplayIdentity>().InstanceID = instanceId;

                // Each controller reads its own data from the shared reader, so controllers must
                // be built in file order.
                replayControllers.Add(instanceId, new ReplayPlayerController(spawnedGo, container, reader, LastReplayIndex));

                // Yields one frame after every 10 spawned objects so loading a large file does not
                // freeze a frame.
                if (MathUtils.IsMultipleOf(++pauseIndex, 10))

                    yield return null;

                guid = reader.ReadString();

            }

            yield return null;

            FinishInitialization();

        }



        private void FinishInitialization() {

            // Physics then ticks once per recorded step, so FixedUpdate moves one frame of
            // recording per tick at normal speed.
            Time.fixedDeltaTime = ReplayStep;

            IsServiceReady = true;

            if (OnServiceReady != null) OnServiceReady(this);

        }



        private void OnOrchestratorLoaded() {

            // Shows a starting frame once loading is done: index 5, as this overload does not go
            // through the CurrentReplayIndex setter.
            GoToIndex(5);

        }



        public GameObject GetReplayObjectById(int id) {

            // Throws if the id was not in the file.
            return replayControllers[id].ReplayGo;

        }



        /// <summary>Finds the replay object of type <b>T</b></summary>

        /// <typeparam name="T">Type of component</typeparam>

        public T FindReplayObjectOfType<T>() where T : UnityEngine.Object {

            return FindObjectOfType<T>();

        }



        /// <summary>

        /// Gets the percentage form current index.

        /// </summary>

        public float GetPercentageFromCurrentIndex() {

            float lowValue = CurrentReplayIndex * ReplayStep;

            float highValue = lowValue + ReplayStep;

            // Fraction of time elapsed inside the current step, from 0 at its start to 1 at the
            // next step.
            return MathUtils.Scale(currentTime, lowValue, highValue, 0, 1);

        }



        public int TimeToIndex(float time) {

            return RealTimeToIndex(time);

        }



        private int RealTimeToIndex(float time) {

            // The cast truncates; example: a step of 0.02 and a time of 0.05 give index 2.
            return (int)MathUtils.Scale(time, 0, LastReplayTime, 0, LastReplayIndex);

        }



        public float GetRealTimeCurrentPositionSlider(float timeNormalized) {

            return MathUtils.Scale(timeNormalized, 0, 1, 0, LastReplayTime);

        }



        private void FixedUpdate() {

            // Time advances only when ready and playing, so pausing freezes currentTime.
            if (!IsServiceReady || !IsPlaying) return;
            currentTime += Time.fixedDeltaTime;

            CurrentReplayIndex = RealTimeToIndex(currentTime);
            if (OnReplayProgress != null) OnReplayProgress((float)CurrentReplayIndex / LastReplayIndex);

            // Reaching the last index stops playback and leaves the final frame shown.
            if (CurrentReplayIndex >= LastReplayIndex) {

                IsPlaying = false;

                return;

            }

            GoToIndex(CurrentReplayIndex);
        }
    }
}
