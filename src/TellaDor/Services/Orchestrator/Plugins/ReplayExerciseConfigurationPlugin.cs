using TellaDor.HUD;
using TellaDor.Services.Replay;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using System;

namespace TellaDor.Services.Orchestrator.Plugins
{
	public class ReplayExerciseConfigurationPlugin : BaseOrchestratorPlugin, IExerciseConfigurationPlugin 
	{
		[Inject]
		private IContextService context;

		[Inject]
		private ReplayFileManager replayFile;

		public IExerciseConfiguration ExerciseConfiguration {get; private set;}
		public Dictionary<string, string> ExerciseParams {get; private set;}

		public override void Initialize(IHUDMessage progressMessage)
		{
			base.Initialize(progressMessage);
			if (!DeserializeExercise())
			{
				return;
			}

			context.ValidateParameters(ExerciseParams);

			Initialized();
		}

		/// <summary>
		/// If reading the variable throws, the failure is reported, the path stays null, and
		/// File.Exists(null) is false, so the file-not-found path follows: reported, null returned.
		/// </summary>
		private string ReplayFileName()
		{
			string replayFilePath = null;

			try 
			{
				replayFilePath = context.GetVariableValue<string>("ReplayFilePath");
			}
            catch (Exception e)
            {
                LogError(e.Message);
                Failed(3, e.Message);
            }

            if (!File.Exists(replayFilePath))
            {
                Failed(5, string.Format("File [{0}] not found", replayFilePath));
                return null;
            }

			return replayFilePath;
		}

		/// <summary>
		/// The file is kept open after the configuration is read, for later replay reading. False
		/// once a failure is reported.
		/// </summary>
		private bool DeserializeExercise()
		{
			ReplayExercise replayExe = new ReplayExercise();
			var filename = ReplayFileName();
			if (filename == null)
			{
				return false;
			}
			if (!replayFile.ReadExerciseConfigurationAndKeepOpen(filename, out replayExe)) 
			{
				Failed (5, string.Format("File [{0}] not found", filename));
				return false;
			}
			ExerciseConfiguration = replayExe.exerciseConfiguration;
			ExerciseParams = replayExe.ExerciseParams;
			return true;
		}

		public override void Dispose()
		{
			Disposed();
		}
	}
}
