/*
 * Supplies the exercise configuration and parameters from optional injected bindings with the test
 * ids, validates the parameters and reports the step initialized at once.
 */
using UnityEngine;
using System.Collections.Generic;
using TellaDor.HUD;
using TellaDor.Services.Orchestrator;
using TellaDor.Log;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
	public class SceneExerciseConfigurationPlugin : BaseOrchestratorPlugin, IExerciseConfigurationPlugin
	{
		/// <summary>
		/// Optional injection: the field stays null when nothing is bound under this id, and it is
		/// passed on as is.
		/// </summary>
		[InjectOptional(Id = "testConfiguration")]
		private IExerciseConfiguration inyectedExerciseConfiguration;

		[InjectOptional(Id = "testParameters")]
		private Dictionary<string, string> testParameters;

		[Inject]
		private IContextService context;

		public IExerciseConfiguration ExerciseConfiguration { get; private set; }
		public Dictionary<string, string> ExerciseParams { get; private set; }

		public override void Initialize(IHUDMessage progressMessage)
		{
			base.Initialize(progressMessage);

			ExerciseConfiguration = inyectedExerciseConfiguration;
			ExerciseParams = testParameters;
			// Validation runs on whatever was bound, before the step reports itself initialized.
			context.ValidateParameters(ExerciseParams);
			Initialized ();
		}

		public override void Dispose()
		{
			Disposed();
		}
	}
}
