using TellaDor.Services;
using UnityEngine;
using Zenject;

/// <summary>
/// Binds the database service prefab under two interfaces, so it can be looked up as a vehicle
/// database or as a global service.
/// </summary>
public class VehicleDatabaseInstaller : MonoInstaller
{
  public Settings settings;

  [System.Serializable]
  public class Settings
  {
    public VehicleDatabaseService databaseService;
  }

  public override void InstallBindings()
  {
    // Both bindings make the same concrete type from the same prefab AsSingle, so the two interfaces
    // resolve to one instance.
    Container.Bind<IVehicleDatabaseService>().To<VehicleDatabaseService>().FromPrefab(settings.databaseService.gameObject).AsSingle();
    Container.Bind<IGlobalService>().To<VehicleDatabaseService>().FromPrefab(settings.databaseService.gameObject).AsSingle();
  }
}
