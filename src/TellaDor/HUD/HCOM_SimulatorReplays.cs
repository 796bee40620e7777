using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// Lists the replays of the simulator the context names (Remote_IP, Remote_Serial_Number)
    /// through the remote file service: the simulator's folder index is written again, then a row
    /// (HFsmPIReplays) a replay goes under the grid; a row's load downloads its replay and sends
    /// Connect to the simulator FSM. A row's click first makes its session's scenery the
    /// context's exercise scenery, the one the scenery's load reads (the replay's own parameters
    /// take its place once the replay scene opens the file). The update button lists them again.
    /// The rows are laid out one under the other, RowHeight apart and high, as the grid's layout
    /// group does.
    /// </summary>
    public class HCOM_SimulatorReplays : AbstractHComponent
    {
        private const float RowHeight = 40f;

        [Inject] private IRemoteFileService _remoteFileService;
        [Inject] private IContextService _contextService;

        private HDES_SimulatorReplays replaysDescriptor;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            replaysDescriptor = (HDES_SimulatorReplays)descriptor;
            replaysDescriptor.UpdateButton.onClick.AddListener(ListReplays);
        }

        public override void ShowComponent(object screenData)
        {
            _screenData = screenData;
            replaysDescriptor.SerialNumberText.text = _contextService.GetVariableValue<string>(ContextParamKeys.PARAM_REMOTE_SERIAL_NUMBER);
            replaysDescriptor.SimulatorPIText.text = _contextService.GetVariableValue<string>(ContextParamKeys.PARAM_REMOTE_IP);
            ListReplays();
        }

        private void ListReplays()
        {
            string address = _contextService.GetVariableValue<string>(ContextParamKeys.PARAM_REMOTE_IP);
            _remoteFileService.ReloadRemoteFolderInfo(address, () => ShowReplays(_remoteFileService.GetAllRemoteReplays(address)));
        }

        private void ShowReplays(List<SessionInfo> replays)
        {
            _guiService.DestroyHUDElement(replaysDescriptor.Grid.gameObject);
            for (int i = 0; i < replays.Count; i++)
            {
                SessionInfo replay = replays[i];
                replay.RowIndex = i;
                var row = (HFsmPIReplays)_guiService.CreateHUDElement(typeof(HFsmPIReplays).ToString(), replaysDescriptor.Grid.gameObject);
                row.ParentComponent = this;
                var rowTransform = (RectTransform)row.transform;
                rowTransform.anchoredPosition = new Vector2(0f, -RowHeight * i);
                rowTransform.sizeDelta = new Vector2(rowTransform.sizeDelta.x, RowHeight);
                row.loadReplayButton.onClick.AddListener(() => _contextService.ValidateParameters(
                    new Dictionary<string, string> { { ExerciseParamKeys.PARAM_SCENARIO, replay.Scenery } }));
                row.ApplyData(replay);
            }
        }

        private void OnDestroy()
        {
            if (ObjectUtil.IsNotNull(replaysDescriptor))
            {
                replaysDescriptor.UpdateButton.onClick.RemoveListener(ListReplays);
            }
        }
    }
}
