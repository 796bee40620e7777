using TellaDor.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using Zenject;

namespace TellaDor
{
	/// <summary>
	/// A configured exercise is a exercise template that has been augmented with 
	/// certain parameters and properties.
	/// </summary>
	[Serializable]
	public class ExerciseConfiguration : BaseExerciseConfiguration, IExerciseConfiguration
	{
		#region Fields
		[SerializeField]
		protected IExerciseTemplate _exerciseTemplate;
		[SerializeField]
		protected List<string> _ignoredParameters = new List<string>();
		[SerializeField]
		protected List<string> _ignoredInfractions = new List<string>();
		[SerializeField]
		protected List<IgnoredParam> _ignoredParametersValues = new List<IgnoredParam>();
		#endregion Fields

		#region Constructors
		/// <summary>
		/// Zenject uses this constructor, so the template has to be set afterwards through
		/// ExerciseTemplate.
		/// </summary>
		[Inject]
		public ExerciseConfiguration()
		{
			
		}
		public ExerciseConfiguration(IExerciseTemplate exerciseTemplate)
		{
			_exerciseTemplate = exerciseTemplate;	
		}
		#endregion Constructors

		#region Properties
		/// <summary>
		/// The template reference is not written to XML; ExerciseTemplateId is the serialized link.
		/// </summary>
		[XmlIgnore]
		public IExerciseTemplate ExerciseTemplate
		{
			get
			{
				return _exerciseTemplate;
			}
			set
			{
				_exerciseTemplate = value;
			}
		}

		[XmlArrayItem("parameter")]
		public string[] IgnoredParameters
		{
			get
			{
				return _ignoredParameters.ToArray();
			}
			set
			{
				_ignoredParameters = value.ToList();
			}
		}

		[XmlArrayItem("infraction")]
		public string[] IgnoredInfractions
		{
			get
			{
				return _ignoredInfractions.ToArray();
			}
			set
			{
				_ignoredInfractions = value.ToList();
			}
		}

		/// <summary>
		/// Parameters that are going to be ignored
		/// </summary>
		/// <value>The ignored parameter values.</value>
		[XmlArrayItem("ignored_param_value")]
		public IgnoredParam[] IgnoredParametersValues
		{
			get
			{
				return _ignoredParametersValues.ToArray();
			}
			set
			{
				_ignoredParametersValues = value.ToList();
			}
		}

		/// <summary>
		/// This property overrides the base exercise title by
		/// using the exercise template title as default value.
		/// </summary>
		/// <value>The title.</value>
		public override string Title
		{
			get
			{
				// Falls back to the template title when no own title is set, so _exerciseTemplate
				// must be assigned before reading; an empty string counts as unset.
				if (string.IsNullOrEmpty(base.Title))
				{
					// Throws when no template was given, as with the parameterless constructor.
					return _exerciseTemplate.Title;
				}
				else
				{
					return base.Title;
				}
			}
			set
			{
				base.Title = value;
			}
		}

		/// <summary>
		/// This property overrides the base exercise template description by
		/// using the exercise template description as default value.
		/// </summary>
		/// <value>The description.</value>
		public override string Description
		{
			get
			{
				// Same fallback rule as Title: empty or null means use the template description.
				if (string.IsNullOrEmpty(base.Description))
				{
					return _exerciseTemplate.Description;
				}
				else
				{
					return base.Description;
				}
			}
			set
			{
				base.Description = value;
			}
		}

		public string ExerciseTemplateId { get; set; }
		#endregion Properties

		#region Methods
		public void AddIgnoredParameter(string paramId)
		{
			// Duplicates are not checked, so the same id can be added more than once.
			_ignoredParameters.Add(paramId);
		}

		public void AddIgnoredParameterValue(string paramId, string paramValue)
		{
			// Each call adds a new id and value pair, even if the pair already exists.
			_ignoredParametersValues.Add(new IgnoredParam(paramId, paramValue));
		}

		public void AddIgnoredInfraction(string infractionId)
		{
			_ignoredInfractions.Add(infractionId);
		}
		#endregion Methods
	}
}
