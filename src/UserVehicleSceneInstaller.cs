using System;
using TellaDor.EventLog;
using Zenject;

/// <summary>
/// Binds the user vehicle's objects of the simulation scene, each a single instance: the wipers and
/// the lights (started with the scene, they wait for the vehicle), the data bus writer and the force
/// feedback's hardware connection (placed with the scene, they join the scene's flow; not in a
/// replay, whose bus is the recording's) and the
/// vehicle event log, built when first asked for, once the vehicles exist.
/// </summary>
public class UserVehicleSceneInstaller : SMKMonoInstaller
{
	public override void InstallBindings()
	{
		Container.Bind(typeof(IVehicleWiperManager), typeof(IInitializable), typeof(IDisposable)).To<VehicleWiperManager>().FromNewComponentOnNewGameObject().AsSingle();
		Container.Bind(typeof(IVehicleLightsController), typeof(IInitializable)).To<VehicleLightsController>().FromNewComponentOnNewGameObject().AsSingle();
		if (!SimMode.IsReplayMode())
		{
			Container.Bind<DataBusWriter>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
			Container.Bind<VehicleDynamics.ForcefeedbackHardwareConnection>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
		}
		Container.Bind<IEventFactory>().To<VehicleEventLogFactory>().AsSingle();
	}
}
