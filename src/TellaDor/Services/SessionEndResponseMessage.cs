/*
 * XmlSerializer mapping for the SESSION_END_RESPONSE reply, holding its return code and message.
 * ToString prints both on one line.
 */
using System.Xml.Serialization;
namespace TellaDor.Services
{
	[XmlRootAttribute("SESSION_END_RESPONSE")]
	public class SessionEndResponseMessage
	{
		public SessionEndResponseMessage ()
		{
		}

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
			return string.Format ("[SessionEndResponse: Return Code={0}, ReturnMessage={1}]", ReturnCode, ReturnMessage);
		}
	}
}
