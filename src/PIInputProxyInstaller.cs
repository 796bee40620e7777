/*
 * Binds each panel input handler as a single instance and exposes that same instance as ITickable
 * and IInitializable, so Zenject runs its Initialize and Tick. SpawnInput is also bound as
 * IDisposable.
 */
using System;
using UnityEngine;
using Zenject;

public class PIInputProxyInstaller : SMKMonoInstaller
{
	public override void InstallBindings()
	{
		Container.Bind<TrafficInput>().AsSingle();
		Container.Bind<ITickable>().To<TrafficInput>().AsSingle();
		Container.Bind<IInitializable>().To<TrafficInput>().AsSingle();
		Container.Bind<EnvironmentInput>().AsSingle();
		Container.Bind<ITickable>().To<EnvironmentInput>().AsSingle();
		Container.Bind<IInitializable>().To<EnvironmentInput>().AsSingle();
		Container.Bind<SpawnInput>().AsSingle();
		Container.Bind<ITickable>().To<SpawnInput>().AsSingle();
		Container.Bind<IInitializable>().To<SpawnInput>().AsSingle();
		Container.Bind<IDisposable>().To<SpawnInput>().AsSingle();
		// The cargo handler is installed only when the product key is "MQ".
		if (Configuration.ProductModel.ProductKey == "MQ")
		{
			Container.Bind<MineSimCargoInput>().AsSingle();
			Container.Bind<ITickable>().To<MineSimCargoInput>().AsSingle();
			Container.Bind<IInitializable>().To<MineSimCargoInput>().AsSingle();
		}
	}
}
