/*
 * Row widget for one remote session in a replays list. ApplyData or RefreshData hands it a
 * SessionInfo. LoadFields then fills the labels and looks up the scene and vehicle titles in the
 * parameter database. The load button downloads the session's replay, stores the resulting paths
 * in the context and sends Connect to a simulator state machine.
 */
using TellaDor.Services;
using TellaDor.Configuration;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using RemoteFile = TellaDor.Services.RemoteFile;

namespace TellaDor.HUD
{
    public class HFsmPIReplays : HWidget
    {
        public string fsmEvent;
        public SessionInfo _SessionInfo { get; private set; }       
        private ProductFsmFactory _playmakerFSMGameObject;
        private IRemoteFileService _remoteFileService;
        private IContextService _contextService;
        private IConfiguration _configuration;
        private ParamDB _paramDB;

        protected PlayMakerFSM simFSM;

        public Text dateText;
        public Text hourText;
        public Text studentNameText;
        public Text sceneText;
        public Text vehicleText;
        public Button loadReplayButton;
        public Image backgroundImage;

        /// <summary>
        /// Injection stores the services, gets a simulator machine from the factory and caches the
        /// parameter database that LoadFields reads.
        /// </summary>
        [Inject]
        private void Initialize(IRemoteFileService remoteFileService, IContextService contextService, ProductFsmFactory playmakerFSMGameObject, IConfiguration configuration)
        {
            _playmakerFSMGameObject = playmakerFSMGameObject;
            _remoteFileService = remoteFileService;
            _contextService = contextService;
            _configuration = configuration;

            GameObject simFSMGameObject = _playmakerFSMGameObject.CreateSimulatorFsm();
            simFSM = simFSMGameObject.GetComponent<PlayMakerFSM>();

            _paramDB = _configuration.SimulationParametersDB;
        }

        private void Start()
        {
            // Start both wires up the button and fills the labels, so _SessionInfo must already be
            // set through ApplyData or RefreshData when Start runs.
            loadReplayButton.onClick.AddListener(LoadReplay);
            LoadFields();
        }

        private void LoadFields()
        {
            dateText.text = _SessionInfo.Date;
            hourText.text = _SessionInfo.Hour;
            studentNameText.text = _SessionInfo.StudentName;
            string sceneIndex = string.Empty;
            string vehicleIndex = string.Empty;
            // A value of "-" means no entry and leaves the index empty; otherwise First throws if
            // no SCENARIO value matches, so the stored value must be one of that parameter's
            // values.
            if (_SessionInfo.Scenery.Equals("-") == false)
            {
                sceneIndex = _paramDB.GetParamByID("SCENARIO").Values
                    .First(x => x.Value.Equals(_SessionInfo.Scenery)).Title;
            }
            if (_SessionInfo.Vehicle.Equals("-") == false)
            {
                vehicleIndex = _paramDB.GetParamByID("VEHICLE_TYPE").Values
                    .First(x => x.Value.Equals(_SessionInfo.Vehicle)).Title;
            }
            sceneText.text = _localization.Get(sceneIndex);
            vehicleText.text = _localization.Get(vehicleIndex);
            // Rows alternate colors: RowIndex 0, 2 and 4 get the row background color, while 1 and
            // 3 get white.
            if (_SessionInfo.RowIndex % 2 == 0)
            {
                backgroundImage.color = HUDDefaultConstants.BackgroundColorRow;
            }
            else
            {
                backgroundImage.color = Color.white;
            }
        }

        private void LoadReplay()
        {
            // The remote IP comes from the Remote_IP context variable, and both returned paths are
            // written to the context before Connect is sent.
            RemoteFile.RemoteFileDownloadPaths paths = _remoteFileService.DownloadRemoteReplay
                (_contextService.GetVariableValue<string>("Remote_IP"), _SessionInfo.SessionId);

            _contextService.SetVariableValue<string>("ReplayFilePath", paths.ReplayPath);
            _contextService.SetVariableValue<string>("TelemetryFilePath", paths.TelemetryPath);

            _playmakerFSMGameObject.CreateSimulatorFsm().GetComponent<PlayMakerFSM>().SendEvent("Connect");
        }
        public override void ApplyData(object data)
        {
            // data must be a SessionInfo or null: null stops here, while any other type makes the
            // cast throw.
            _SessionInfo = (SessionInfo)data;
            if (_SessionInfo == null)
                return;

            LoadFields();
        }

        public override void RefreshData(object data)
        {
            // Unlike ApplyData, this ignores any value that is not a SessionInfo, null included.
            if (!(data is SessionInfo))
                return;

            _SessionInfo = (SessionInfo)data;
            LoadFields();          
        }
    }
}
