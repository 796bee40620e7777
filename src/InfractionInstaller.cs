using TellaDor.Services;
using TellaDor.Services.Infraction;
using Zenject;

/// <summary>
/// Binds the simulation scene's infraction service, a single instance, also as a scene service,
/// with the factory that makes its detectors from the infractions prefab.
/// </summary>
public class InfractionInstaller : MonoInstaller
{
	public Infractions infractions;

	public override void InstallBindings()
	{
		Container.Bind<Infractions>().WithId("infractions").FromInstance(infractions);
		Container.Bind<IFactory<Infractions>>().To<InfractionFactory>().AsSingle();
		Container.Bind(typeof(IInfractionService), typeof(ISceneService)).To<InfractionService>().AsSingle();
	}
}
