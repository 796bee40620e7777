using TellaDor.Services;
using UnityEngine;
using VehicleFactory;
using Zenject;

/// <summary>
/// Binds the simulation scene's traffic: the traffic vehicle factory from its prefab, the traffic
/// service with the factories of its collider and of the user's player finder (from its prefab),
/// each service a single instance, also as a scene service; and the bus passengers.
/// </summary>
public class TrafficInstaller : MonoInstaller
{
	public GameObject trafficVehicleFactory;
	public GameObject playerFinder;

	public override void InstallBindings()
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
}
