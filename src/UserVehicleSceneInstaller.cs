using System;
using TellaDor.EventLog;
using TellaDor.Services;
using Zenject;

/// <summary>
/// Binds the user vehicle's objects of the simulation scene, each a single instance: the wipers and
/// the lights (started with the scene, they wait for the vehicle), the data bus writer and the force
/// feedback's hardware connection (the motorcycle's for a motorcycle; placed with the scene, they
/// join the scene's flow; not in a replay, whose bus is the recording's) and the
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
			System.Type forceFeedback = IsMotorcycleExercise() ? typeof(VehicleDynamics.MotorcycleForcefeedbackHardwareConnection) : typeof(VehicleDynamics.ForcefeedbackHardwareConnection);
			Container.Bind(forceFeedback).FromNewComponentOnNewGameObject().AsSingle().NonLazy();
		}
		Container.Bind<IEventFactory>().To<VehicleEventLogFactory>().AsSingle();
	}

	/// <summary>
	/// Whether the exercise's vehicle (its catalogue set-up) is a motorcycle, whose feed is its own.
	/// </summary>
	private bool IsMotorcycleExercise()
	{
		string menuKey;
		Container.Resolve<IContextService>().CurrentExerciseParameteres.TryGetValue(ExerciseParamKeys.PARAM_VEHICLE_TYPE, out menuKey);
		VehicleDatabase.UserVehicleHelper vehicle = string.IsNullOrEmpty(menuKey) ? null : Container.Resolve<IVehicleDatabaseService>().GetByMenuKey(menuKey);
		return vehicle != null && vehicle.IsMotorcycle();
	}
}
