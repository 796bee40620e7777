/*
 * Input mapping contract, initialized through Zenject's IInitializable. It enables layouts and
 * named maps, including the keyboard map, and lists them.
 */
using Zenject;

namespace TellaDor.Services
{
    public interface IInputMapService : IInitializable
    {
        void SetLayoutEnabled(string layout);
        bool IsLayoutEnabled(string layout);
        string[] GetAllLayouts();
        void SetMapEnabled(string map, bool isEnabled);
        bool IsMapEnabled(string mapName);
        void SetKeyboardMapEnabled(bool isEnabled);
        string[] GetAllAssignedMaps();
    }
}
