/*
 * Scene service that toggles the minimap, applies a minimap configuration descriptor and exposes
 * the LogicMinimap.
 */
using TellaDor.HUD;
using minimap;

namespace TellaDor.Services
{

    public interface IMiniMapService : ISceneService
    {
        void EnableMiniMap(bool enabled);
        void SetMinimapConfig(IHComponentDescriptor descriptor);

        LogicMinimap MiniMap { get; }

    }
}
