/*
 * Binds IMiningOperationsService to the stub FakeMiningOperationService as one shared instance.
 */
using TellaDor.Services;
using Zenject;

public class FakeMiningOperationInstaller : MonoInstaller {
	public override void InstallBindings() {
		Container.Bind<IMiningOperationsService>().To<FakeMiningOperationService>().AsSingle();
	}
}
