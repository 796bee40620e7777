using minimap;
using TellaDor.HUD;

namespace TellaDor.Services
{
    /// <summary>
    /// Scene service on the minimap (with its LogicMinimap): ready once the in-game minimap panel
    /// has handed it the canvas, map root and drag area; the map starts hidden and EnableMiniMap
    /// shows or hides the panel and the minimap camera.
    /// </summary>
    public class MiniMapService : MonoService, IMiniMapService
    {
        private HDES_IG_MinimapPanel panel;

        public override event ServiceReady OnServiceReady;

        public override event ServiceInitializationFailed OnServiceFailed;

        public LogicMinimap MiniMap
        {
            get { return GetComponent<LogicMinimap>(); }
        }

        public void SetMinimapConfig(IHComponentDescriptor descriptor)
        {
            panel = (HDES_IG_MinimapPanel)descriptor;
            MiniMap.MapCanvas = panel.miniMapCanvas;
            MiniMap.MMUIRoot = panel.RootPanel.GetComponent<UnityEngine.RectTransform>();
            MiniMap.DragArea = panel.DragArea.GetComponent<MinimapDragArea>();
            MiniMap.Init();
            EnableMiniMap(false);
            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
                OnServiceReady(this);
        }

        public void EnableMiniMap(bool enabled)
        {
            MiniMap.MinimapCamera.enabled = enabled;
            if (panel == null)
                return;
            panel.Background.SetActive(enabled);
            panel.RootPanel.SetActive(enabled);
            panel.DragArea.SetActive(enabled);
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
        }

        public void FinalizeInScene()
        {
            EnableMiniMap(false);
        }

        public void OnExerciseEndInScene()
        {
        }
    }
}
