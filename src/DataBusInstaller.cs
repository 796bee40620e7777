using UnityEngine;
using Zenject;
using TellaDor.Services;

public class DataBusInstaller : SMKMonoInstaller
{
	public GameObject dataBusService;

	public override void InstallBindings()
	{
		// Replayed data is bound only when the product is PI and replay mode is on. Every other
		// case binds the live service from the prefab.
		if (Configuration.ProductModel.IsPI && SimMode.IsReplayMode())
		{
            Container.Bind<IDataBusService>().To<ReplayDataBusService>().AsSingle();
		}
		else
		{
			Container.Bind(typeof(IDataBusService), typeof(ISceneService)).To<LiveDataBusService>().FromPrefab(dataBusService).AsSingle();
			// The telemetry reads the live bus and writes its trace file through the persistent
			// service, closed when the scene ends.
			Container.Bind(typeof(IPersistentService), typeof(System.IDisposable)).To<BasicPersistentService>().AsSingle();
			Container.Bind(typeof(TellaDor.Services.Telemetry.ITelemetryService), typeof(ISceneService), typeof(ITickable)).To<TellaDor.Services.Telemetry.TelemetryService>().AsSingle();
		}
	}
}
