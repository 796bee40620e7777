using TellaDor.Services;
using TellaDor.Services.Replay;
using UnityEngine;

/// <summary>
/// Binds the replay's scene services: in simulation the record service and the scene's replay
/// services object (on which the traffic lights, bus stops, mirrors and environment are
/// recorded); in replay the replay service, which spawns the recorded objects back, that object
/// registered as the replay asset it spawns the recorded one from.
/// </summary>
public class ReplayInstaller : SMKMonoInstaller
{
	public GameObject replayServices;

	public override void InstallBindings()
	{
		if (SimMode.IsReplayMode())
		{
			Container.Bind(typeof(ISceneReplayService), typeof(ISceneService)).To<ReplaySceneService>().FromNewComponentOnNewGameObject().AsSingle();
			Container.Resolve<ReplayRegisteredAssetsManager>().RegisterRuntimeGameObject(replayServices);
		}
		else if (SimMode.IsSimulationMode())
		{
			Container.Bind(typeof(IRecordService), typeof(ISceneService)).To<RecordSceneService>().FromNewComponentOnNewGameObject().AsSingle();
			Container.Bind<ReplayServicesDescriptor>().FromComponentInNewPrefab(replayServices).AsSingle().NonLazy();
		}
	}
}
