/*
 * XML-serializable holder for an alcohol-test state kept as a string element, with _State exposing
 * it as an int through int.Parse, which throws on non-numeric text.
 */
using System.Xml.Serialization;

namespace TellaDor
{
	public class AlcoholTest
	{
		public AlcoholTest()
		{
		}

		[XmlElement("ALCOHOL_TEST_STATE")]
		public string State { get; set; }
		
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

		public virtual void Reset()
		{
			State = "0";
			_State = 0;
		}

		public override string ToString()
		{
			return string.Format("[AlcoholTest: State={0}]", State);
		}
	}
}
