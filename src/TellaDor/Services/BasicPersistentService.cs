/*
 * Writes telemetry lines to a text file and reports readiness through service events. Zenject
 * calls Initialize after injecting the configuration. Initialize builds a file path from the
 * configured telemetry directory and a timestamp, and opens the file for appending. It then raises
 * OnServiceReady, or on any exception it raises OnServiceFailed. WriteTrace appends each item's
 * persistent representation, and Dispose flushes and closes the file. The scene hooks are empty.
 */
using System;
using System.IO;
using TellaDor.Configuration;
using TellaDor.Log;
using UnityEngine;
using Zenject;


namespace TellaDor.Services {
    public class BasicPersistentService : IPersistentService, ISceneService {

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public const string SERVICE_NAME = "BasicPersistentService";
        private string m_ServiceName = SERVICE_NAME;
        public string ServiceName {
            get {
                // This falls back to the type name only if the field is null or empty.
                if(string.IsNullOrEmpty(m_ServiceName)) {
                    m_ServiceName = this.GetType().ToString();
                }

                return m_ServiceName;
            }
        }

        private bool m_IsServiceReady = false;

        public bool IsServiceReady {
            get {
                return m_IsServiceReady;
            }
        }


        private IExtendedLogger logger = LogManager.Instance.GetLogger();
        private readonly String logTag = typeof(BasicPersistentService).ToString();

        [Inject]
        private IConfiguration configuration;

        private StreamWriter file;



        /// <summary>
        /// WriteTrace expects Initialize to have opened the file. Each call logs the line and
        /// writes it on its own line.
        /// </summary>
        public void WriteTrace(IPersistent data) {
            logger.Log(logTag, "writting line: " + data.PersistentRepresentation);
            file.WriteLine(data.PersistentRepresentation);
        }

        public void Dispose() {
            logger.Log("Dispose " + ServiceName);
            if(file != null) {
                file.Flush();
                file.Close();
            }
        }

        [Inject]
        public void Initialize() {
            logger.Log("Initialize " + ServiceName);

            try {
                // The guard keeps a repeated Initialize call from opening a second file once the
                // service is ready.
                if(!m_IsServiceReady) {
                    DateTime now = DateTime.Now;
                    // The name is "Telemetry_" followed by an 18-digit timestamp, from the year
                    // down to ten-thousandths of a second, plus ".txt". Separate runs therefore
                    // get separate files.
                    String filePath = configuration.GetStrValue("Configuration_TelemetryPath") + "/Telemetry_" + String.Format("{0:yyyyMMddHHmmssffff}", now) + ".txt";
                    logger.Log("Try to open persistent file in " + filePath);
                    // The second argument, true, opens the file in append mode. Readiness is only
                    // set after the file opens, so any failure up to this point leaves the service
                    // not ready.
                    file = new StreamWriter(filePath, true);
                    logger.Log("Service Ready: " + ServiceName);
                    m_IsServiceReady = true;
                    if(OnServiceReady != null) {
                        OnServiceReady(this);
                    }
                }
            } catch(Exception e) {
                logger.LogException(e);
                logger.LogError(logTag, "Error initializing service " + ServiceName);
                if(OnServiceFailed != null) {
                    // The exception message is forwarded with the telemetry group and the
                    // file-not-found code, whatever the actual cause.
                    OnServiceFailed(this, ErrorCodes.GROUP_TELEMETRY, ErrorCodes.CODE_TELEMETRY_FILE_NOT_FOUND, e.Message);
                }
            }

        }


        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration) {
            // ignored
        }

        public void OnExerciseEndInScene() {
            // ignored
        }


        public void FinalizeInScene() {
            // ignored
        }


    }
}
