using TellaDor.EventLog;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using VehicleFactory;
using UnityEngine;
using Zenject;

/// <summary>
/// Binds the vehicle world's scene services of a simulation scene, each a single instance: the
/// spawn and spawn point services, the traffic vehicle factory (from its prefab) and the traffic
/// service with its collider and player finder factories, the bus passengers, the infraction
/// service with the factory of its detectors (from the infractions prefab), the minimap service
/// (from the minimap prefab); and the user vehicle's scene objects: wipers, lights, the data bus
/// writer and the vehicle event log, built when first asked for, once the vehicles exist.
/// </summary>
public class SimulationSceneInstaller : MonoInstaller
{
	public GameObject trafficVehicleFactory;
	public GameObject playerFinder;
	public Infractions infractions;
	public GameObject minimap;

	public override void InstallBindings()
	{
		Container.Bind(typeof(ISpawnService), typeof(ISceneService)).To<SpawnService>().AsSingle();
		Container.Bind(typeof(ISpawnPointService), typeof(ISceneService)).To<SpawnPointService>().FromNewComponentOnNewGameObject().AsSingle();

		InstallTraffic();
		InstallInfractions();

		Container.Bind(typeof(IMiniMapService), typeof(ISceneService)).To<MiniMapService>().FromComponentInNewPrefab(minimap).AsSingle();

		InstallVehicleObjects();
	}

	private void InstallTraffic()
	{
		Container.Bind(typeof(ITrafficVehicleFactoryService), typeof(ISceneService)).To<TrafficVehicleFactoryService>().FromComponentInNewPrefab(trafficVehicleFactory).AsSingle();
		Container.BindFactory<EncapsulateColliderUtility, TrafficService.ColliderFactory>()
			.FromMethod(c => new GameObject("TrafficCollider").AddComponent<EncapsulateColliderUtility>());
		Container.BindFactory<SMKTrafficPlayerFinder, TrafficService.PlayerFinderFactory>()
			.FromMethod(c => c.InstantiatePrefab(playerFinder).GetComponent<SMKTrafficPlayerFinder>());
		Container.Bind(typeof(ITrafficService), typeof(ISceneService)).To<TrafficService>().FromNewComponentOnNewGameObject().AsSingle();
		// Made with the scene, so the passengers hear the bus stops that register later.
		Container.Bind<IBusPassengersController>().To<BusPassengersController>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
	}

	private void InstallInfractions()
	{
		Container.Bind<Infractions>().WithId("infractions").FromInstance(infractions);
		Container.Bind<IFactory<Infractions>>().To<InfractionFactory>().AsSingle();
		Container.Bind(typeof(IInfractionService), typeof(ISceneService)).To<InfractionService>().AsSingle();
	}

	private void InstallVehicleObjects()
	{
		Container.Bind(typeof(IVehicleWiperManager), typeof(IInitializable), typeof(System.IDisposable)).To<VehicleWiperManager>().FromNewComponentOnNewGameObject().AsSingle();
		Container.Bind(typeof(IVehicleLightsController), typeof(IInitializable)).To<VehicleLightsController>().FromNewComponentOnNewGameObject().AsSingle();
		Container.Bind<DataBusWriter>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
		Container.Bind<IEventFactory>().To<VehicleEventLogFactory>().AsSingle();
	}
}
