using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the exercise for a replay: from the end of the scene load to the end of the
    /// exercise, the objects that have a ReplayIdentity (those in the scene and those spawned
    /// later) get their recorders from ReplayResolver, and every recorder is asked once per fixed
    /// step whether it records that index.
    /// SaveReplayFile writes the file: the top information, then the recording step as a float,
    /// the last index as an int, each object (its replay id and instance id, each recorder that
    /// recorded something as its id, its data's length and its data, then END_GAMEOBJECT), and the
    /// "@EF" mark. At the end of the exercise the recording is saved in the telemetry folder as
    /// replay_&lt;session id&gt;.rep (the recording's start time when no session was opened), where
    /// the remote replay list finds it.
    /// </summary>
    public class RecordSceneService : MonoService, IRecordService
    {
        private const string END_OF_FILE = "@EF";

        [Inject] private IOrchestrator orchestrator;

        [Inject] private ISpawnService spawnService;

        [Inject] private IContextService context;

        [Inject] private ReplayFileManager replayFile;

        [Inject] private Configuration.IConfiguration configuration;

        [Inject] private DiContainer container;

        private readonly string logTag = "RecordService";

        private IExerciseConfiguration exerciseConfiguration;

        private bool isRecording;

        private float recordStep;

        private DateTime recordStart;

        private int lastInstanceId;

        /// <summary>
        /// Recorded objects in the order they were added: instance id and replay id.
        /// </summary>
        private readonly List<KeyValuePair<int, string>> recordedObjects = new List<KeyValuePair<int, string>>();

        private readonly List<IReplayRecorder> recorders = new List<IReplayRecorder>();

        private readonly Dictionary<IReplayRecorder, int> recorderOwners = new Dictionary<IReplayRecorder, int>();

        /// <summary>
        /// Recorders whose stream is closed, by the instance id of their object.
        /// </summary>
        private readonly Dictionary<int, List<IReplayRecorder>> finishedRecorders = new Dictionary<int, List<IReplayRecorder>>();

        /// <summary>
        /// Recorders that recorded at least one index; the others are left out of the file.
        /// </summary>
        private readonly HashSet<IReplayRecorder> recordedOnce = new HashSet<IReplayRecorder>();

        public override event ServiceReady OnServiceReady;

        public override event ServiceInitializationFailed OnServiceFailed;

        public int CurrentIndex { get; private set; }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (CheckInstance())
            {
                if (OnServiceFailed != null) OnServiceFailed(this, ErrorCodes.GROUP_SERVICES, ErrorCodes.CODE_SERVICES_INSTANCED_TWICE,
                        string.Format("Service {0} has been instanced twice", ServiceName));
                return;
            }

            this.exerciseConfiguration = exerciseConfiguration;

            orchestrator.OnLoadComplete += StartRecord;
            spawnService.OnGOSpawn += OnSpawn;

            IsServiceReady = true;
            if (OnServiceReady != null) OnServiceReady(this);
        }

        public void OnExerciseEndInScene()
        {
            if (!isRecording)
                return;

            string session = context.GetVariableValue<string>(ContextParamKeys.PARAM_SOCRATES_SESSIONID);
            if (string.IsNullOrEmpty(session))
                session = recordStart.ToString("yyyyMMddHHmmssffff", CultureInfo.InvariantCulture);
            SaveReplayFile(Path.Combine(configuration.GetStrValue("Configuration_TelemetryPath"),
                RemoteFile.RemoteFileConstants.REPLAY_FILE_BASE + session + ".rep"));
        }

        public void FinalizeInScene()
        {
            StopRecord();

            orchestrator.OnLoadComplete -= StartRecord;
            spawnService.OnGOSpawn -= OnSpawn;
        }

        /// <summary>
        /// Starts a new recording with the objects in the scene; the recording step is the fixed
        /// step.
        /// </summary>
        public void StartRecord()
        {
            StopRecord();
            Clear();

            recordStep = Time.fixedDeltaTime;
            recordStart = DateTime.Now;

            foreach (ReplayIdentity identity in FindObjectsOfType<ReplayIdentity>())
            {
                AddObject(identity);
            }

            isRecording = true;
            logger.Log(logTag, string.Format("Recording {0} objects", recordedObjects.Count));
        }

        /// <summary>
        /// Closes every recorder's stream.
        /// </summary>
        public void StopRecord()
        {
            if (!isRecording)
                return;

            isRecording = false;

            foreach (IReplayRecorder recorder in new List<IReplayRecorder>(recorders))
            {
                DestroyImmediate(recorder as Component);
            }
            logger.Log(logTag, string.Format("Recording stopped at index {0}", CurrentIndex));
        }

        public void SaveReplayFile(string path)
        {
            StopRecord();

            using (MemoryStream recording = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(recording);

                writer.Write(recordStep);
                writer.Write(Mathf.Max(CurrentIndex - 1, 0));

                foreach (KeyValuePair<int, string> recordedObject in recordedObjects)
                {
                    writer.Write(recordedObject.Value);
                    writer.Write(recordedObject.Key);

                    foreach (IReplayRecorder recorder in finishedRecorders[recordedObject.Key])
                    {
                        if (!recordedOnce.Contains(recorder))
                            continue;

                        writer.Write((short)recorder.ID);
                        writer.Write((int)recorder.RecordStream.Length);
                        writer.Write(recorder.RecordStream.ToArray());
                    }
                    writer.Write((short)RecorderID.END_GAMEOBJECT);
                }
                writer.Write(END_OF_FILE);
                writer.Flush();

                replayFile.WriteFile(path, TopInformation(), recording);
            }
        }

        private ReplayTopInformation TopInformation()
        {
            Dictionary<string, string> parameters = context.CurrentExerciseParameteres ?? new Dictionary<string, string>();

            ReplayTopInformation information = new ReplayTopInformation();
            information.version = ReplayRegisteredAssetsManager.CurrentVersion;
            information.header = new SessionInfo(
                recordStart.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
                recordStart.ToString("HH:mm", CultureInfo.InvariantCulture),
                ObjectUtil.IsNotNull(context.CurrentStudent) && !string.IsNullOrEmpty(context.CurrentStudent.Name) ? context.CurrentStudent.Name : SessionInfo.EmptyValue,
                ParameterOrEmpty(parameters, "SCENARIO"),
                ParameterOrEmpty(parameters, "VEHICLE_TYPE"));
            information.exercise = new ReplayExercise { exerciseConfiguration = exerciseConfiguration, ExerciseParams = parameters };
            return information;
        }

        private static string ParameterOrEmpty(Dictionary<string, string> parameters, string key)
        {
            string value;
            return parameters.TryGetValue(key, out value) && !string.IsNullOrEmpty(value) ? value : SessionInfo.EmptyValue;
        }

        private void OnSpawn(GameObject go)
        {
            ReplayIdentity identity = go.GetComponent<ReplayIdentity>();
            if (isRecording && ObjectUtil.IsNotNull(identity))
                AddObject(identity);
        }

        /// <summary>
        /// Adds the recorders that find what they record on the object and starts them.
        /// </summary>
        private void AddObject(ReplayIdentity identity)
        {
            identity.InstanceID = ++lastInstanceId;
            recordedObjects.Add(new KeyValuePair<int, string>(identity.InstanceID, identity.ReplayId));
            finishedRecorders.Add(identity.InstanceID, new List<IReplayRecorder>());
            ReplayResolver.RecordResolve(identity.gameObject, container);

            foreach (IReplayRecorder recorder in identity.GetComponents<IReplayRecorder>())
            {
                recorder.InitRecorder();
                recorder.OnDispose += OnRecorderDisposed;
                recorders.Add(recorder);
                recorderOwners.Add(recorder, identity.InstanceID);
            }
        }

        private void OnRecorderDisposed(IReplayRecorder recorder)
        {
            recorder.OnDispose -= OnRecorderDisposed;
            recorders.Remove(recorder);
            finishedRecorders[recorderOwners[recorder]].Add(recorder);
        }

        private void Clear()
        {
            CurrentIndex = 0;
            lastInstanceId = 0;
            recordedObjects.Clear();
            recorderOwners.Clear();
            finishedRecorders.Clear();
            recordedOnce.Clear();
        }

        private void FixedUpdate()
        {
            if (!isRecording) return;

            foreach (IReplayRecorder recorder in recorders)
            {
                if (recorder.NeedToRecord(CurrentIndex))
                {
                    recorder.Record(CurrentIndex);
                    recordedOnce.Add(recorder);
                }
            }
            CurrentIndex++;
        }
    }
}
