using System;
using System.Collections.Generic;
using TellaDor.Exceptions;
using TellaDor.Log;
using TellaDor.Services.Orchestrator.Plugins;
using Zenject;

namespace TellaDor.Services.Orchestrator
{
	/// <summary>
	/// The scene's orchestrator. Init runs its plugins one at a time, each starting once the one
	/// before reports initialized: the exercise configuration, the network's first start step (when
	/// the scene is networked), the scene services in the product's order, the network's second and
	/// third steps; then every object subscribed to the scene flow initialises and the load is
	/// complete. A plugin's error goes to the error handler and stops the load.
	/// </summary>
	public class SceneOrchestrator : IOrchestrator
	{
		#region Necessary services

		[Inject]
		private IExerciseConfigurationPlugin exerciseConfigurationPlugin;

		[Inject]
		private IServicesLoaderPlugin servicesLoaderPlugin;

		[InjectOptional]
		private INetInitializeFirstStepPlugin netFirstStepPlugin;

		[InjectOptional]
		private INetInitializeSecondStepPlugin netSecondStepPlugin;

		[InjectOptional]
		private INetInitializeThirdStepPlugin netThirdStepPlugin;

		[Inject]
		private IErrorHandler errorHandler;

		#endregion

		private readonly IExtendedLogger logger = LogManager.Instance.GetLogger();
		private readonly string logTag = typeof(SceneOrchestrator).ToString().RemoveNamespaceFromClassName();

		private readonly List<IInitializeInScene> initializeInSceneList = new List<IInitializeInScene>();
		private readonly List<IFinalizeInScene> finalizeInSceneList = new List<IFinalizeInScene>();
		private readonly List<IFinalizeInExercise> finalizeInExerciseList = new List<IFinalizeInExercise>();

		private List<IOrchestratorPlugin> plugins = new List<IOrchestratorPlugin>();
		private int pluginIndex;
		private bool loadCompleted;

		#region IOrchestrator

		public bool OrchestratorReady { get; private set; }

		public event LoadProgress OnLoadProgress;
		public event LoadComplete OnLoadComplete;
		public event Action<IOrchestrator> Ready;

		/// <summary>
		/// Starts the load flow with the first plugin.
		/// </summary>
		public void Init()
		{
			logger.Log(logTag, "---- Loading scene");
			plugins = new List<IOrchestratorPlugin>();
			AddPlugin(exerciseConfigurationPlugin);
			AddPlugin(netFirstStepPlugin);
			AddPlugin(servicesLoaderPlugin);
			AddPlugin(netSecondStepPlugin);
			AddPlugin(netThirdStepPlugin);
			pluginIndex = 0;
			loadCompleted = false;

			OrchestratorReady = true;
			if (Ready != null)
			{
				Ready(this);
			}

			InitializePlugin();
		}

		/// <summary>
		/// The subscribed objects end the scene first, then the scene services, then the plugins are
		/// disposed in the reverse order of their start.
		/// </summary>
		public void InvokeFinalizeInScene(Action onFinish)
		{
			logger.Log(logTag, "---- Finalizing scene");
			foreach (IFinalizeInScene finalizeInScene in finalizeInSceneList.ToArray())
			{
				finalizeInScene.FinalizeInScene();
			}
			servicesLoaderPlugin.FinalizeInScene();

			for (int i = plugins.Count - 1; i >= 0; i--)
			{
				plugins[i].Dispose();
			}

			OrchestratorReady = false;
			loadCompleted = false;

			if (onFinish != null)
			{
				onFinish();
			}
		}

		/// <summary>
		/// The subscribed objects end the exercise, then the scene services.
		/// </summary>
		public void InvokeEndExercise()
		{
			logger.Log(logTag, "---- Ending exercise");
			foreach (IFinalizeInExercise finalizeInExercise in finalizeInExerciseList.ToArray())
			{
				finalizeInExercise.FinalizeInExercise();
			}
			servicesLoaderPlugin.FinalizeInExercixe();
		}

		/// <summary>
		/// An object subscribed once the load is complete (spawned later) initialises at once.
		/// </summary>
		public void SubscribeInitializeInScene(IInitializeInScene initializeInScene)
		{
			if (initializeInSceneList.Contains(initializeInScene))
			{
				return;
			}
			initializeInSceneList.Add(initializeInScene);

			if (loadCompleted)
			{
				initializeInScene.InitializeInScene();
			}
		}

		public void SubscribeFinalizeInExercise(IFinalizeInExercise finalizeInExercise)
		{
			if (!finalizeInExerciseList.Contains(finalizeInExercise))
			{
				finalizeInExerciseList.Add(finalizeInExercise);
			}
		}

		public void SubscribeFinalizeInScene(IFinalizeInScene finalizeInScene)
		{
			if (!finalizeInSceneList.Contains(finalizeInScene))
			{
				finalizeInSceneList.Add(finalizeInScene);
			}
		}

		#endregion

		#region Plugins

		private void AddPlugin(IOrchestratorPlugin plugin)
		{
			if (plugin != null)
			{
				plugins.Add(plugin);
			}
		}

		private void InitializePlugin()
		{
			IOrchestratorPlugin plugin = plugins[pluginIndex];
			string pluginName = plugin.GetType().Name;
			if (OnLoadProgress != null)
			{
				OnLoadProgress(pluginName, (float)pluginIndex / (float)plugins.Count);
			}

			logger.Log(logTag, "Initializing " + pluginName);
			plugin.OnPluginInitialized += HandleOnPluginInitialized;
			plugin.OnPluginError += HandleOnPluginError;
			plugin.Initialize(null);
		}

		private void HandleOnPluginInitialized(IOrchestratorPlugin plugin)
		{
			plugin.OnPluginInitialized -= HandleOnPluginInitialized;
			plugin.OnPluginError -= HandleOnPluginError;

			pluginIndex++;
			if (pluginIndex < plugins.Count)
			{
				InitializePlugin();
			}
			else
			{
				CompleteLoad();
			}
		}

		/// <summary>
		/// The failed plugin stays subscribed to nothing and no later plugin starts.
		/// </summary>
		private void HandleOnPluginError(int groupCode, int errorCode, string reason)
		{
			IOrchestratorPlugin plugin = plugins[pluginIndex];
			plugin.OnPluginInitialized -= HandleOnPluginInitialized;
			plugin.OnPluginError -= HandleOnPluginError;

			logger.LogError(logTag, plugin.GetType().Name + " failed: " + reason);
			errorHandler.RaiseError(groupCode, errorCode, reason);
		}

		private void CompleteLoad()
		{
			foreach (IInitializeInScene initializeInScene in initializeInSceneList.ToArray())
			{
				initializeInScene.InitializeInScene();
			}
			loadCompleted = true;

			if (OnLoadProgress != null)
			{
				OnLoadProgress(string.Empty, 1f);
			}

			logger.Log(logTag, "---- Scene loaded");
			if (OnLoadComplete != null)
			{
				OnLoadComplete();
			}
		}

		#endregion
	}
}
