using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.RemoteFile;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// Lists the simulators' sessions that the network discovery finds, one row a session under the
    /// grid (its student, serial number and address). Choosing a row makes that simulator the
    /// remote one of the context (Remote_IP, Remote_Serial_Number), joins its session and sends
    /// Connect to the login FSM. The local replay button (its HFsmEventButton sends Replays) makes
    /// this station's own replay folder the remote one, whose replays the replay list shows.
    /// </summary>
    public class HCOM_SimulatorSessions : AbstractHComponent
    {
        private const float RowHeight = 40f;

        [Inject] private INetworkService _networkService;
        [Inject] private IContextService _contextService;
        [Inject] private ProductFsmFactory _fsmFactory;

        private HDES_SimulatorSessions sessionsDescriptor;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            sessionsDescriptor = (HDES_SimulatorSessions)descriptor;
            _networkService.OnSimulationSessionReceived += OnSessionReceived;
            _networkService.OnSimulationSessionDeleted += OnSessionDeleted;
            sessionsDescriptor.LocalReplayButton.onClick.AddListener(ChooseLocalReplays);
        }

        /// <summary>
        /// Listens for the sessions and lists those already known.
        /// </summary>
        public override void ShowComponent(object screenData)
        {
            _screenData = screenData;
            _networkService.StartDiscovery(null, null, null);
            ShowSessions(_networkService.Sessions);
        }

        private void OnSessionReceived(SimulatorNetSession lastSession, Dictionary<string, SimulatorNetSession> allSessions)
        {
            ShowSessions(allSessions);
        }

        private void OnSessionDeleted(string address)
        {
            ShowSessions(_networkService.Sessions);
        }

        private void ShowSessions(Dictionary<string, SimulatorNetSession> sessions)
        {
            Transform grid = sessionsDescriptor.Grid.transform;
            for (int i = grid.childCount - 1; i >= 0; i--)
            {
                Destroy(grid.GetChild(i).gameObject);
            }
            grid.DetachChildren();

            int index = 0;
            foreach (SimulatorNetSession session in sessions.Values)
            {
                session.RowIndex = index++;
                var row = new GameObject(session.Address, typeof(RectTransform));
                var rowTransform = (RectTransform)row.transform;
                rowTransform.SetParent(grid, false);
                rowTransform.anchoredPosition = new Vector2(0f, -RowHeight * session.RowIndex);
                rowTransform.sizeDelta = new Vector2(rowTransform.sizeDelta.x, RowHeight);
                row.AddComponent<Text>().text = string.Format("{0} {1} {2}", session.Student.Name, session.SerialNumber, session.Address);
                SimulatorNetSession chosen = session;
                row.AddComponent<Button>().onClick.AddListener(() => ChooseSession(chosen));
            }
        }

        /// <summary>
        /// The chosen simulator becomes the remote one and this station joins its session at the
        /// address and port it announced.
        /// </summary>
        private void ChooseSession(SimulatorNetSession session)
        {
            _contextService.SetVariableValue<string>(ContextParamKeys.PARAM_REMOTE_IP, session.Address);
            _contextService.SetVariableValue<string>(ContextParamKeys.PARAM_REMOTE_SERIAL_NUMBER, session.SerialNumber);
            _networkService.StopDiscovery();
            _networkService.StopNetwork();
            _networkService.SetSimulationAddress(session.Address, session.Port);
            _networkService.StartNetwork();
            _fsmFactory.CreateLoginFsm().GetComponent<PlayMakerFSM>().SendEvent("Connect");
        }

        private void ChooseLocalReplays()
        {
            _contextService.SetVariableValue<string>(ContextParamKeys.PARAM_REMOTE_IP, RemoteFileConstants.LOCAL_DIRECTORY);
            _contextService.SetVariableValue<string>(ContextParamKeys.PARAM_REMOTE_SERIAL_NUMBER,
                _contextService.GetVariableValue<string>(ContextParamKeys.PARAM_SIM_SERIAL_NUMBER));
        }

        private void OnDestroy()
        {
            if (ObjectUtil.IsNotNull(_networkService))
            {
                _networkService.OnSimulationSessionReceived -= OnSessionReceived;
                _networkService.OnSimulationSessionDeleted -= OnSessionDeleted;
            }
        }
    }
}
