using TellaDor.Services;

namespace TellaDor.HUD
{
    /// <summary>
    /// In-game minimap panel: hands its canvas, map root and drag area to the minimap service, which
    /// shows or hides them.
    /// </summary>
    public class HCOM_IG_MinimapPanel : AbstractHComponent
    {
        [Zenject.Inject] private IMiniMapService minimapService;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            minimapService.SetMinimapConfig(descriptor);
        }

        public override void ShowComponent(object screenData)
        {
        }
    }
}
