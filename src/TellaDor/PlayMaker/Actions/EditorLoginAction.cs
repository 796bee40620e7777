/*
 * Builds a free-practice screen payload locally, without calling the interop service, from the
 * first exercise listed in the configuration, and stores it in LoginResponse. nextEvent is set at
 * once, so the base class fires SuccessEvent on the first update after entering.
 */
using HutongGames.PlayMaker;
using TellaDor;
using TellaDor.PlayMaker;
using Zenject;
using TellaDor.HUD;
using UnityEngine;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("SMK Interop")]
	public class EditorLoginAction : InteropFsmStateAction
	{
		
		public FsmEvent SuccessEvent;
		public FsmObject LoginResponse;

		private readonly string logTag = StringUtils.RemoveNamespaceFromClassName(typeof(EditorLoginAction).ToString());

		public override void ExecuteInteropOperation()
		{
	        logger.Log(logTag, "Executing Interop Operation: LoginAction");
			FreePracticeScreenData logingEditFreePracticeScreenData = ScriptableObject.CreateInstance<FreePracticeScreenData>();
			// Requires ProductExercises to hold at least one entry whose key exists in
			// ExerciseTemplatesDB.
			IExerciseTemplate exerciseTemplate = 
				Configuration.ExerciseTemplatesDB[Configuration.ProductExercises[0]];
	        IExerciseConfiguration exerciseConfiguration = new ExerciseConfiguration(exerciseTemplate);
			logingEditFreePracticeScreenData.ExerciseConfiguration = exerciseConfiguration;
			LoginResponse.Value = logingEditFreePracticeScreenData;
			nextEvent = SuccessEvent;
		}
	}
}
