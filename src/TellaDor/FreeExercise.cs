using System.Xml.Serialization;

namespace TellaDor
{
	public class FreeExercise
	{
		public FreeExercise()
		{
		}

		/// <summary>
		/// Parses State, so it throws when State is null or not an integer.
		/// </summary>
		[XmlIgnore]
		public int _State
		{
			get
			{
				return int.Parse(State);
			}
			set
			{
				State = value.ToString();
			}
		}

		/// <summary>
		/// State can be; 0 = Active visible, 1= Active and hidden, 2= Deactive and hidden
		/// </summary>
		/// <value>The state.</value>
		[XmlElement("FREE_EXERCISE_STATE")]
		public string State { get; set; }

		public virtual void Reset()
		{
			// Setting State then _State leaves both at zero; the second line writes the same value
			// again.
			State = "0";
			_State = 0;
		}

		public override string ToString()
		{
			return string.Format("[FreeExercise: State={0}]", State);
		}
	}
}
