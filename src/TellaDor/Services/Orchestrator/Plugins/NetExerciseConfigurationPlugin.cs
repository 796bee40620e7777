/*
 * Fetches the exercise configuration and parameters through the network message service and stores
 * them with the template taken from the global configuration. It then validates the parameters and
 * reports the step initialized. The request goes out at once when already connected; otherwise it
 * goes out on the first client-connected event, and the handler then removes itself.
 */
using UnityEngine;
using System.Collections.Generic;
using TellaDor.HUD;
using TellaDor.Services.Orchestrator;
using UnityEngine.Networking;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
	/// <summary>
	/// Gets the exercise configuration via the network. If the network is not connected, 
	/// waits until the client is connected to get the exercise configuration.
	/// </summary>
	public class NetExerciseConfigurationPlugin : BaseOrchestratorPlugin, IExerciseConfigurationPlugin
	{
		[Inject]
		private IContextService context;

		[Inject]
		private Configuration.IConfiguration globalConfiguration;

		public IExerciseConfiguration ExerciseConfiguration { get; private set;}
		public Dictionary<string, string> ExerciseParams { get; private set;}

		[Inject]
		private INetworkMessageService networkMessageService;

		[Inject]
		private INetworkService netService;

		public override void Initialize(IHUDMessage progressMessage)
		{
			base.Initialize(progressMessage);

			if (netService.IsConnected ()) 
			{
				// Null marks the direct call, so RequestExerciseConfiguration skips unsubscribing.
				RequestExerciseConfiguration (null);
			} 
			else 
			{
				netService.OnClientConnected += RequestExerciseConfiguration;
			}
		}

		private void RequestExerciseConfiguration(NetworkConnection conn)
		{
			// Only the event path passes a connection, and only that path has a handler to remove.
			if (conn.IsNotNull ()) 
			{
				netService.OnClientConnected -= RequestExerciseConfiguration;
			}

			networkMessageService.RequestExerciseConfiguration(new ExerciseDataReceived(OnConfigurationReceived));
		}

		private void OnConfigurationReceived(IExerciseConfiguration exerciseConfiguration, Dictionary<string, string> exerciseParams)
		{
			SaveConfiguration(exerciseConfiguration, exerciseParams);

			// Initialized is called only after the reply arrives, so the step stays pending until
			// then.
			Initialized();
		}

		private void SaveConfiguration(IExerciseConfiguration exerciseConfiguration, Dictionary<string, string> exerciseParams)
		{
			ExerciseConfiguration = exerciseConfiguration;
			ExerciseParams = exerciseParams;
			// The template is replaced by the global database entry under the received template's
			// Id; only that Id is read from the received template.
			ExerciseConfiguration.ExerciseTemplate = globalConfiguration.ExerciseTemplatesDB[exerciseConfiguration.ExerciseTemplate.Id];
			context.ValidateParameters(ExerciseParams);
		}

		public override void Dispose()
		{
			// Drops the stored data before reporting disposal.
			ExerciseConfiguration = null;
			ExerciseParams = null;

			Disposed();
		}
	}
}
