using System;
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.HUD;
using TellaDor.SimulatorModes;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
	/// <summary>
	/// Initialises the scene services one at a time in the product's order (the replay order in
	/// replay mode, the network order at the instructor station), each with the exercise
	/// configuration the configuration plugin obtained, and each only after the previous one reports
	/// ready. A service is found by the first of its interfaces listed in the order.
	/// </summary>
	public class SceneServicesLoaderPlugin : BaseOrchestratorPlugin, IServicesLoaderPlugin
	{
		[Inject]
		private List<ISceneService> sceneServices;

		[Inject]
		private IExerciseConfigurationPlugin exerciseConfigurationPlugin;

		[Inject]
		private IConfiguration configuration;

		[Inject]
		private ISimulatorModes simMode;

		private List<Type> initializationOrder;
		private readonly Dictionary<Type, ISceneService> map = new Dictionary<Type, ISceneService>();
		private readonly List<ISceneService> initializedServices = new List<ISceneService>();
		private int serviceIndex;

		public override void Initialize(IHUDMessage progressMessage)
		{
			base.Initialize(progressMessage);

			initializationOrder = InitializationOrder() ?? new List<Type>();
			MapInterfacesToServices();
			initializedServices.Clear();
			serviceIndex = 0;
			InitializeNextService();
		}

		private List<Type> InitializationOrder()
		{
			if (simMode.IsReplayMode())
			{
				return configuration.ProductModel.ReplaySceneInitializationOrder;
			}
			if (simMode.IsInstructorMode())
			{
				return configuration.ProductModel.NetworkSceneInitializationOrder;
			}
			return configuration.ProductModel.SceneInitializationOrder;
		}

		/// <summary>
		/// An interface already mapped is skipped, so the first service found wins.
		/// </summary>
		private void MapInterfacesToServices()
		{
			map.Clear();
			foreach (ISceneService service in sceneServices)
			{
				foreach (Type serviceInterface in service.GetType().GetInterfaces())
				{
					if (initializationOrder.Contains(serviceInterface) && !map.ContainsKey(serviceInterface))
					{
						map.Add(serviceInterface, service);
						break;
					}
				}
			}
		}

		/// <summary>
		/// A listed interface no scene service implements stops the chain with the services error.
		/// </summary>
		private void InitializeNextService()
		{
			if (serviceIndex >= initializationOrder.Count)
			{
				Initialized();
				return;
			}

			ISceneService service;
			if (!map.TryGetValue(initializationOrder[serviceIndex], out service))
			{
				Failed(ErrorCodes.CODE_ORCHESTRATOR_PLUGINS_SERVICES_ERROR, "Service [" + initializationOrder[serviceIndex] + "] is not set in the map");
				return;
			}

			service.OnServiceReady += HandleOnServiceReady;
			service.OnServiceFailed += HandleOnServiceFailed;
			service.InitializeInScene(exerciseConfigurationPlugin.ExerciseConfiguration);
		}

		private void HandleOnServiceReady(IService service)
		{
			ISceneService sceneService = (ISceneService)service;
			sceneService.OnServiceReady -= HandleOnServiceReady;
			sceneService.OnServiceFailed -= HandleOnServiceFailed;

			initializedServices.Add(sceneService);
			serviceIndex++;
			InitializeNextService();
		}

		private void HandleOnServiceFailed(IService service, int groupCode, int errorCode, string reason)
		{
			service.OnServiceReady -= HandleOnServiceReady;
			service.OnServiceFailed -= HandleOnServiceFailed;

			Failed(ErrorCodes.CODE_ORCHESTRATOR_PLUGINS_SERVICES_ERROR, string.Format("{0} failed ({1}_{2}): {3}", service.ServiceName, groupCode, errorCode, reason));
		}

		/// <summary>
		/// The services that were initialised end the scene, the last one first.
		/// </summary>
		public void FinalizeInScene()
		{
			for (int i = initializedServices.Count - 1; i >= 0; i--)
			{
				initializedServices[i].FinalizeInScene();
			}
		}

		public void FinalizeInExercixe()
		{
			foreach (ISceneService service in initializedServices)
			{
				service.OnExerciseEndInScene();
			}
		}

		public override void Dispose()
		{
			initializedServices.Clear();
			Disposed();
		}
	}
}
