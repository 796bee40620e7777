using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// Replay controls: play starts the replay from the slider's position, pause stops it, and a
    /// position picked on the slider is shown (and played from, while playing). The slider and the
    /// time follow the replay.
    /// </summary>
    public class HCOM_Replay : AbstractHComponent
    {
        private HDES_Replay replayDescriptor;

        private ISceneReplayService _sceneReplayService;

        [Inject]
        private void Initialize(ISceneReplayService sceneReplayService)
        {
            _sceneReplayService = sceneReplayService;
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            replayDescriptor = (HDES_Replay)descriptor;

            replayDescriptor.playButton.OnClickButton += OnPlay;
            replayDescriptor.pauseButton.OnClickButton += OnPause;
            replayDescriptor.slider.OnValueSelected += OnPositionSelected;
        }

        public override void ShowComponent(object screenData)
        {
        }

        private void OnDestroy()
        {
            if (ObjectUtil.IsNull(replayDescriptor))
                return;

            replayDescriptor.playButton.OnClickButton -= OnPlay;
            replayDescriptor.pauseButton.OnClickButton -= OnPause;
            replayDescriptor.slider.OnValueSelected -= OnPositionSelected;
        }

        private void OnPlay()
        {
            _sceneReplayService.StartReplay(replayDescriptor.slider.Value);
        }

        private void OnPause()
        {
            _sceneReplayService.PauseReplay();
        }

        private void OnPositionSelected(float normalizedTime)
        {
            if (_sceneReplayService.IsPlaying)
                _sceneReplayService.StartReplay(normalizedTime);
            else
                _sceneReplayService.GoToIndex(normalizedTime);
        }

        /// <summary>
        /// The position is the current index over the last one, so it also follows a position
        /// picked while paused.
        /// </summary>
        private void Update()
        {
            if (ObjectUtil.IsNull(replayDescriptor) || !_sceneReplayService.IsServiceReady || _sceneReplayService.LastReplayIndex <= 0)
                return;

            replayDescriptor.slider.RefreshData((float)_sceneReplayService.CurrentReplayIndex / _sceneReplayService.LastReplayIndex);
            replayDescriptor.replayTime.text = FormatTime(_sceneReplayService.CurrentReplayIndex * _sceneReplayService.ReplayStep)
                + " / " + FormatTime(_sceneReplayService.LastReplayTime);
        }

        private static string FormatTime(float seconds)
        {
            int total = Mathf.FloorToInt(seconds);
            return string.Format("{0:00}:{1:00}", total / 60, total % 60);
        }
    }
}
