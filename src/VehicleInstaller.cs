/*
 * Registers the vehicle services in the Zenject container: the configuration parser, the vehicle
 * factory and the vehicle service, each under its own interface and also as an ISceneService. The
 * logger is fetched first because installation logs before any binding.
 */
using TellaDor.Services;
using UnityEngine;
using Zenject;

public class VehicleInstaller : MonoInstaller
{
	#region Installer Variables

	private TellaDor.Log.IExtendedLogger logger;
	public Settings vehicleSettings;

	#endregion

	#region Private Variables

	/// <summary>
	/// Reads the inspector settings, so vehicleSettings and its prefab must be assigned before
	/// InstallBindings runs.
	/// </summary>
	private GameObject ManagerPrefab => vehicleSettings.userVehicleManagerPrefab;

	#endregion

	#region Zenject

	public override void InstallBindings()
	{
		logger = TellaDor.Log.LogManager.Instance.GetLogger();

		LogInstalling();

		InstallParser();

		InstallVehicleFactory();

		InstallVehicleService();
	}

	private void InstallParser()
	{
		// Both bindings are AsSingle to the same concrete type, so this interface and
		// ISceneService get one shared instance; the factory below works the same way.
		Container.Bind<VehicleFactory.IVehicleConfigurationParserService>()
			.To<VehicleFactory.VehicleConfigurationParserService>().AsSingle();

		// ISceneService gets one binding from each install method, so getting all three takes a
		// list injection.
		Container.Bind<ISceneService>().To<VehicleFactory.VehicleConfigurationParserService>()
			.AsSingle();
	}

	private void InstallVehicleFactory()
	{
		Container.Bind<VehicleFactory.IVehicleFactoryService>()
			.To<VehicleFactory.VehicleFactoryService>()
			.AsSingle();

		Container.Bind<ISceneService>()
			.To<VehicleFactory.VehicleFactoryService>()
			.AsSingle();
	}

	private void InstallVehicleService()
	{
		// The service comes from the manager prefab. Both bindings make the same concrete type AsSingle,
		// so this binding and the ISceneService one below share one instance (the prefab is
		// instantiated once).
		Container.Bind<VehicleDynamics.IVehicleService>().To<VehicleDynamics.VehicleService>()
			.FromPrefab(ManagerPrefab).AsSingle();

		Container.Bind<ISceneService>().To<VehicleDynamics.VehicleService>().FromPrefab(ManagerPrefab)
			.AsSingle();
	}

	#endregion

	#region Logging

	private void LogInstalling()
	{
		string traceMessage = "Installing User Vehicle";
		logger.Log(traceMessage);
	}

	#endregion

	#region Subclasses

	[System.Serializable]
	public class Settings
	{
		public GameObject userVehicleManagerPrefab;
	}

	#endregion
}
