/*
 * Scene service that exposes a Zenject DiContainer for GUI dependency injection.
 */
using Zenject;

namespace TellaDor.Services
{
    public interface ISceneGUIService : ISceneService
    {

        DiContainer Container { get; }

    }
}
