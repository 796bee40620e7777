// Stand-in for the maker's DynadvertDLL ad service client (Dynadvert.sendSoapMessage): answers as a
// reachable ad server with no advertiser booked would. The reply is built from the request: its root
// name with _RESPONSE, the request's SESSION_ID (or a new one), and one AD_SPACE_CONFIGURATION,
// without advertiser (id 0), per AD_SPACE_ID asked for. A request that is not XML gets code 1.
using System;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace DynadvertDLL
{
    public class Dynadvert
    {
        private static int sessionCount;

        public string sendSoapMessage(string request)
        {
            XElement root;
            try
            {
                root = XDocument.Parse(request ?? string.Empty).Root;
            }
            catch (XmlException e)
            {
                return new XElement("FAULT", new XElement("RETURN_CODE", 1), new XElement("RETURN_MESSAGE", e.Message)).ToString(SaveOptions.DisableFormatting);
            }

            string name = root.Name.LocalName;
            string replyName = name.EndsWith("_REQUEST") ? name.Substring(0, name.Length - "_REQUEST".Length) + "_RESPONSE" : name + "_RESPONSE";
            string session = root.Descendants("SESSION_ID").Select(e => e.Value.Trim()).FirstOrDefault(v => v.Length > 0)
                ?? "AD-" + DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") + "-" + Interlocked.Increment(ref sessionCount);

            return new XElement(replyName,
                new XElement("SESSION_ID", session),
                new XElement("RETURN_CODE", 0),
                root.Descendants("AD_SPACE_ID").Select(space => new XElement("AD_SPACE_CONFIGURATION",
                    new XElement("ADVERTISER_ID", 0),
                    new XElement("AD_SPACE_ID", space.Value.Trim())))).ToString(SaveOptions.DisableFormatting);
        }
    }
}
