using System;
using TellaDor.EventLog;
using Zenject;

/// <summary>
/// Binds the user vehicle's objects of the simulation scene, each a single instance: the wipers and
/// the lights (started with the scene, they wait for the vehicle), the data bus writer (placed with
/// the scene, it joins the scene's flow) and the vehicle event log, built when first asked for, once
/// the vehicles exist.
/// </summary>
public class UserVehicleSceneInstaller : MonoInstaller
{
	public override void InstallBindings()
	{
		Container.Bind(typeof(IVehicleWiperManager), typeof(IInitializable), typeof(IDisposable)).To<VehicleWiperManager>().FromNewComponentOnNewGameObject().AsSingle();
		Container.Bind(typeof(IVehicleLightsController), typeof(IInitializable)).To<VehicleLightsController>().FromNewComponentOnNewGameObject().AsSingle();
		Container.Bind<DataBusWriter>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
		Container.Bind<IEventFactory>().To<VehicleEventLogFactory>().AsSingle();
	}
}
