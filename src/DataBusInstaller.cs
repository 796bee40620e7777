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
			Container.Bind<IDataBusService>().To<LiveDataBusService>().FromPrefab(dataBusService).AsSingle();
            Container.Bind<ISceneService>().To<LiveDataBusService>().FromPrefab(dataBusService).AsSingle();
		}
	}
}
