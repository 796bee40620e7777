/*
 * Maps the SESSION_BEGIN_RESPONSE XML reply onto a return code, a return message and a session id,
 * read through XmlSerializer.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace TellaDor.Services
{
	[XmlRootAttribute("SESSION_BEGIN_RESPONSE")]
	public class SessionBeginResponseMessage
	{
		public SessionBeginResponseMessage ()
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

		[XmlElementAttribute("SESSION_ID")]
		public string SessionID {
			get;
			set;
		}

		public override string ToString ()
		{
			return string.Format ("[SessionBeginResponse: Return Code={0}, ReturnMessage={1}, SessionID={2}]", ReturnCode, ReturnMessage, SessionID);
		}


		/// <summary>
		/// Overwrites field only when key is present in parameters. A missing key leaves the field
		/// as it was.
		/// </summary>
		void SetParameter(ref string field, string key, Dictionary<string,string> parameters)
		{
			string value;
			if (parameters.TryGetValue (key, out value)) {
				field = value;
			}
		}
	}
}
