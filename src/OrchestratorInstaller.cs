using TellaDor.Services;
using TellaDor.Services.Orchestrator;
using TellaDor.Services.Orchestrator.Plugins;
using Zenject;

/// <summary>
/// Binds the simulation scene's orchestrator and its plugins: the exercise configuration plugin
/// of the simulator mode (the context's exercise in simulation, the host's through the network
/// at the instructor station, the replay file's in replay, the one bound for a test scene), the network start steps, the
/// session close notices (NetworkSessionManager and its signals) and the UDP scenario query (UDPListener) when the
/// product is networked, the scene services loader; and the scene's own services: the service
/// helper and the scene GUI service.
/// </summary>
public class OrchestratorInstaller : SMKMonoInstaller
{
	public override void InstallBindings()
	{
		Container.Bind<ServiceHelper>().AsSingle();
		Container.Bind<IOrchestrator>().To<SceneOrchestrator>().AsSingle();
		Container.Bind<IServicesLoaderPlugin>().To<SceneServicesLoaderPlugin>().AsSingle();

		InstallExerciseConfigurationPlugin();

		if (SimMode.IsInstructorMode() || Configuration.NetworkMode != NETWORK_MODE.NONE)
		{
			Container.Bind<INetInitializeFirstStepPlugin>().To<NetInitializeFirstStepPlugin>().AsSingle();
			Container.Bind<INetInitializeSecondStepPlugin>().To<NetInitializeSecondStepPlugin>().AsSingle();
			Container.Bind<INetInitializeThirdStepPlugin>().To<NetInitializeThirdStepPlugin>().AsSingle();
			Container.DeclareSignal<SimClosingNetSessionSignal>();
			Container.DeclareSignal<PILeavingNetSessionSignal>();
			Container.DeclareSignal<PIClosedNetSessionSignal>();
			Container.Bind<NetworkSessionManager>().AsSingle().NonLazy();
			Container.Bind<UDPListener>().AsSingle().NonLazy();
		}

		Container.Bind<ISceneGUIService>().To<SceneGUIService>().AsSingle();
		Container.Bind<ISceneService>().To<SceneGUIService>().AsSingle();
	}

	private void InstallExerciseConfigurationPlugin()
	{
		if (SimMode.IsInstructorMode())
		{
			Container.Bind<IExerciseConfigurationPlugin>().To<NetExerciseConfigurationPlugin>().AsSingle();
		}
		else if (SimMode.IsReplayMode())
		{
			Container.Bind<IExerciseConfigurationPlugin>().To<ReplayExerciseConfigurationPlugin>().AsSingle();
		}
		else if (SimMode.IsTestSceneMode())
		{
			Container.Bind<IExerciseConfigurationPlugin>().To<SceneExerciseConfigurationPlugin>().AsSingle();
		}
		else
		{
			Container.Bind<IExerciseConfigurationPlugin>().To<SimExerciseConfigurationPlugin>().AsSingle();
		}
	}
}
