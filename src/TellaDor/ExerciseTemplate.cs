/*
 * Turns the shared configuration into an editable template: each method adds to or removes from
 * one of the base class's lists, so a template's contents can be built in code before
 * ExerciseTemplateDB saves them.
 */
using TellaDor.Configuration;
using System;

namespace TellaDor
{
	/// <summary>
	/// The exercise template contains a suggested exercise configuration.
	/// </summary>
	[Serializable]
	public class ExerciseTemplate : BaseExerciseConfiguration, IExerciseTemplate
	{
		#region Constructors
		public ExerciseTemplate()
		{
		}

		public ExerciseTemplate(string id, string title, string description)
			: base(id, title, description)
		{
		}
		#endregion Constructors

		#region Methods
		public void AddParameterReference(Param paramId)
		{
			// Adds do not check for duplicates, and each Remove drops only the first matching
			// entry and does nothing when none matches.
			_parameters.Add(paramId);
		}

		public void RemoveParameterReference(Param paramId)
		{
			_parameters.Remove(paramId);
		}

		public void AddEnvironmentPreset(string presetId)
		{
			_presets.Add(presetId);
		}

		public void RemoveEnvironmentPreset(string presetId)
		{
			_presets.Remove(presetId);
		}

		public void AddInfractionReference(string infractionId)
		{
			_infractions.Add(infractionId);
		}

		public void RemoveInfractionReference(string infractionId)
		{
			_infractions.Remove(infractionId);
		}
		#endregion Methods
	}
}
