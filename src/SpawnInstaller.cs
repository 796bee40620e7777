using TellaDor.Services;
using Zenject;

/// <summary>
/// Binds the simulation scene's spawn service (its pieces from the bundle service) and the spawn
/// points of the user vehicle, each a single instance, also as scene services.
/// </summary>
public class SpawnInstaller : MonoInstaller
{
	public override void InstallBindings()
	{
		Container.Bind(typeof(ISpawnService), typeof(ISceneService)).To<SpawnService>().AsSingle();
		Container.Bind(typeof(ISpawnPointService), typeof(ISceneService)).To<SpawnPointService>().FromNewComponentOnNewGameObject().AsSingle();
	}
}
