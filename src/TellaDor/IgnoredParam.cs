/*
 * Pairs a parameter id with a value, written as id and value elements; ExerciseConfiguration
 * collects these pairs to mark specific parameter values as ignored.
 */
using System;
using System.Xml.Serialization;

namespace TellaDor
{
	/// <summary>
	/// Parameter that matches an exercise
	/// </summary>
	[Serializable]
	public class IgnoredParam
	{
		[XmlElement("id")]
		public string ParamId;

		[XmlElement("value")]
		public string ParamValue;

		public IgnoredParam()
		{
		}

		public IgnoredParam(string paramId, string paramValue)
		{
			this.ParamId = paramId;
			this.ParamValue = paramValue;
		}

	}
}
