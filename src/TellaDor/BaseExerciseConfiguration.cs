/*
 * Holds the settings shared by exercise templates and configurations: identity and text are XML
 * attributes, while parameters, presets and infractions live in Unity-serialized lists and are
 * exposed to XmlSerializer as arrays. ExerciseTemplate adds list editing on top of this, and
 * ExerciseConfiguration overrides Title and Description.
 */
using TellaDor.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor
{
	[Serializable]
	public class BaseExerciseConfiguration : IBaseExerciseConfiguration
	{
		#region Fields
		[SerializeField]
		protected string _Scenery;

		[SerializeField]
		protected string _ExerciseFsmName;

		[SerializeField]
		protected List<Param> _parameters; // Exercise specific main parameters

		[SerializeField]
		protected List<string> _presets;

		[SerializeField]
		protected List<string> _infractions; // Infractions to consider
		#endregion Fields

		#region Constructors
		public BaseExerciseConfiguration()
		{
			// Creating all three lists here means the array getters and the subclasses' Add and
			// Remove calls never meet a null list; the three-argument constructor chains here for
			// the same reason.
			_parameters = new List<Param>();
			_presets = new List<string>();
			_infractions = new List<string>();
		}

		public BaseExerciseConfiguration(string id, string title, string description)
			: this()
		{
			Id = id;
			Title = title;
			Description = description;
		}
		#endregion Constructors

		#region Properties
		[XmlAttribute("id")]
		public virtual string Id { get; set; }

		[XmlAttribute("title")]
		public virtual string Title { get; set; }

		[XmlAttribute("description")]
		public virtual string Description { get; set; }

		[XmlAttribute("scenery")]
		public virtual string Scenery
		{
			get
			{
				return _Scenery;
			}
			set
			{
				_Scenery = value;
			}
		}

		[XmlAttribute("fsm")]
		public virtual string ExerciseFsmName { get; set; }

		[XmlArrayItem("parameter")]
		public virtual Param[] Parameters
		{
			get
			{
				// Returns a copy, so editing the returned array leaves the list unchanged; the
				// setter swaps in a new list built from the array and throws if given null.
				return _parameters.ToArray();
			}
			set
			{
				_parameters = value.ToList();
			}
		}

		[XmlArrayItem("preset")]
		public virtual string[] EnvironmentPresets
		{
			get
			{
				return _presets.ToArray();
			}
			set
			{
				_presets = value.ToList();
			}
		}

		[XmlArrayItem("infraction")]
		public virtual string[] Infractions
		{
			get
			{
				return _infractions.ToArray();
			}
			set
			{
				_infractions = value.ToList();
			}
		}
		#endregion Properties
	}
}
