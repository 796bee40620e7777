/*
 * Copies the context service's current exercise configuration and parameters, then validates the
 * parameters. It reports the step initialized, or failed when the configuration is null.
 */
using UnityEngine;
using System.Collections.Generic;
using TellaDor.HUD;
using TellaDor.Services.Orchestrator;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
	/// <summary>
	/// Gets the exercise configuration held by the context service.
	/// </summary>
	public class SimExerciseConfigurationPlugin : BaseOrchestratorPlugin, IExerciseConfigurationPlugin
	{
		[Inject]
		private IContextService context;

		public IExerciseConfiguration ExerciseConfiguration { get; private set;}
		public Dictionary<string, string> ExerciseParams { get; private set;}

		public override void Initialize(IHUDMessage progressMessage)
		{
			base.Initialize(progressMessage);

			ExerciseConfiguration = context.CurrentExerciseConfiguration;
			ExerciseParams = context.CurrentExerciseParameteres;
			// Validation runs before the null check, so the parameters are checked even when the
			// step then fails.
			context.ValidateParameters(ExerciseParams);

			if (ExerciseConfiguration.IsNull ()) 
			{
				// Returns without calling Initialized, so the step ends failed with code 2.
				Failed(2, "Configuration is Null");
				return;
			}

			Initialized();
		}

		public override void Dispose()
		{
			// Clears the copies before reporting disposal.
			ExerciseConfiguration = null;
			ExerciseParams = null;

			Disposed();
		}
	}
}
