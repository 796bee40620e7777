using TellaDor.Services;
using TellaDor.Services.Audio.Managers;
using Zenject;

/// <summary>
/// Binds the audio of a simulation scene: the vehicle audio service and the scene's audio
/// managers (weather, cameras), which the vehicle audio service starts once the scene
/// has loaded and ends with the scene.
/// </summary>
public class AudioInstaller : MonoInstaller
{
	public override void InstallBindings()
	{
		Container.Bind(typeof(IVehicleAudioService), typeof(ISceneService)).To<VehicleAudioService>().FromComponentInNewPrefabResource("VehicleAudioService").AsSingle();

		Container.Bind<ISceneAudioManager>().To<EnvironmentAudioManager>().FromNewComponentOnNewGameObject().AsSingle();
		Container.Bind<ISceneAudioManager>().To<CameraAudioManager>().FromNewComponentOnNewGameObject().AsSingle();
	}
}
