/*
 * Global camera contract that fetches cameras by index and type and places cameras and canvases on
 * screen positions. Size queries cover a single position or a list of positions.
 */
namespace TellaDor.Services
{
    /// <summary>
    /// HUD and Game have fixed values 0 and 1, so casts to and from int stay stable even if the
    /// members are reordered.
    /// </summary>
    public enum MDCameraType
    {
        HUD = 0,
        Game = 1
    }

    public interface IGlobalCameraService : IGlobalService
    {
        UnityEngine.Camera GetCamera(int index, MDCameraType type);
        void SetDisplay(UnityEngine.Camera camera, ScreenConfiguration.ScreenPosition position);
        void SetDisplay(UnityEngine.Canvas canvas, ScreenConfiguration.ScreenPosition position);
        void SetViewportRect(UnityEngine.Camera camera, ScreenConfiguration.ScreenPosition position);

        float Width(ScreenConfiguration.ScreenPosition position);

        float Height(ScreenConfiguration.ScreenPosition position);

        float FullWidth(System.Collections.Generic.List<ScreenConfiguration.ScreenPosition> positions);

        float FullHeight(System.Collections.Generic.List<ScreenConfiguration.ScreenPosition> positions);

        bool IsMultiDisplay();
    }
}
