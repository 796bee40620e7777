/*
 * XmlSerializer mapping for a logout reply that carries a return code and a message. The
 * parameterless constructor lets the serializer create it, and ToString prints both values.
 */
using System.Xml.Serialization;

namespace TellaDor.Services
{
	[XmlRootAttribute("LOGOUT_REQUEST")]
	public class LogoutResponse
	{
		public LogoutResponse ()
		{}

		[XmlElementAttribute("RETURN_CODE")]
		public string ReturnCode {
			get;
			set;
		}

		[XmlElementAttribute("RETURN_MESSAGE")]
		public string ReturnMessage {
			get;
			set;
		}

		public override string ToString ()
		{
			return string.Format ("[LogoutResponse: ReturnCode={0}, ReturnMessage={1}]", ReturnCode, ReturnMessage);
		}
	}
}
