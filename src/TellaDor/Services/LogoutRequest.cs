/*
 * Serializes to an empty LOGOUT_REQUEST root element with no child elements.
 */
using System.Xml.Serialization;

namespace TellaDor.Services
{
	
	[XmlRootAttribute("LOGOUT_REQUEST")]
	public class LogoutRequest
	{
		public LogoutRequest ()
		{}
	}

}
