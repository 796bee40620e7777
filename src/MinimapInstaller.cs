using TellaDor.Services;
using UnityEngine;
using Zenject;

/// <summary>
/// Binds the simulation scene's minimap service, on the minimap prefab with its logic, a single
/// instance, also as a scene service.
/// </summary>
public class MinimapInstaller : MonoInstaller
{
	public GameObject minimap;

	public override void InstallBindings()
	{
		Container.Bind(typeof(IMiniMapService), typeof(ISceneService)).To<MiniMapService>().FromComponentInNewPrefab(minimap).AsSingle();
	}
}
