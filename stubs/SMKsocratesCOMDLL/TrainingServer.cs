// Stand-in for the training server that the maker's SOAP clients (SMKsocratesCOMDLL.socratesSOAP,
// ProSimuladorDLL.proSimSOAP) talk to: it answers each request as a reachable server would, from
// what the request says. It grants no licence; it only signs in and keeps training sessions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace SMKsocratesCOMDLL
{
    internal static class TrainingServer
    {
        internal const int Ok = 0;
        internal const int Refused = 1;
        internal const int UnknownRequest = 2;
        internal const int Malformed = 3;

        private static readonly Dictionary<string, string> openSessions = new Dictionary<string, string>();
        private static int sessionCount;

        /// <summary>The reply XML to a request XML.</summary>
        internal static string Answer(string request)
        {
            XElement root;
            try
            {
                root = XDocument.Parse(request ?? string.Empty).Root;
            }
            catch (XmlException e)
            {
                return Reply("FAULT", Malformed, "Malformed request: " + e.Message);
            }

            switch (root.Name.LocalName)
            {
                case "LOGIN_REQUEST": return Login(root);
                // The client reads the logout reply under the request's root name.
                case "LOGOUT_REQUEST": return Reply("LOGOUT_REQUEST", Ok, "Signed out");
                case "SESSION_BEGIN_REQUEST": return BeginSession(root);
                case "SESSION_END_REQUEST": return EndSession(root);
                default:
                    return Reply(root.Name.LocalName + "_RESPONSE", UnknownRequest, "Unknown request " + root.Name.LocalName);
            }
        }

        /// <summary>
        /// Without student or instructor it is the simulator's own sign-in, accepted when the
        /// simulator names its serial number. Otherwise student and instructor must each give an id
        /// and a fingerprint.
        /// </summary>
        private static string Login(XElement root)
        {
            string serial = Text(root.Element("SIM_INFO"), "SERIAL_NUMBER");
            string[] credentials = { Text(root, "ALUMN_CPF"), Text(root, "STUDENT_FINGERPRINT"), Text(root, "INSTRUCTOR_CPF"), Text(root, "INSTRUCTOR_FINGERPRINT") };

            if (credentials.All(c => c == null))
            {
                return serial == null
                    ? Reply("LOGIN_RESPONSE", Refused, "Simulator not identified")
                    : Reply("LOGIN_RESPONSE", Ok, "Simulator " + serial + " signed in");
            }
            if (credentials.Any(c => c == null))
            {
                return Reply("LOGIN_RESPONSE", Refused, "Student and instructor must each give an id and a fingerprint");
            }
            return Reply("LOGIN_RESPONSE", Ok, "Student " + credentials[0] + " signed in",
                new XElement("STUDENT_PROFILE", new XElement("ALUMN_CPF", credentials[0])));
        }

        /// <summary>Opens a session for the named student; its id is made from the student and the time.</summary>
        private static string BeginSession(XElement root)
        {
            string student = Text(root, "STUDENT_CPF") ?? Text(root, "ALUMN_CPF");
            if (student == null)
            {
                return Reply("SESSION_BEGIN_RESPONSE", Refused, "No student given");
            }
            string id = student + "-" + DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") + "-" + Interlocked.Increment(ref sessionCount);
            lock (openSessions)
            {
                openSessions[id] = student;
            }
            return Reply("SESSION_BEGIN_RESPONSE", Ok, "Session begun", new XElement("SESSION_ID", id));
        }

        /// <summary>Closes a session this server opened; any other id is refused.</summary>
        private static string EndSession(XElement root)
        {
            string id = Text(root, "SESSION_ID");
            bool closed;
            lock (openSessions)
            {
                closed = id != null && openSessions.Remove(id);
            }
            return closed
                ? Reply("SESSION_END_RESPONSE", Ok, "Session " + id + " ended")
                : Reply("SESSION_END_RESPONSE", Refused, "Unknown session " + (id ?? "(none)"));
        }

        /// <summary>Trimmed text of a child element, or null when it is missing or blank.</summary>
        private static string Text(XElement parent, string name)
        {
            string value = parent?.Element(name)?.Value.Trim();
            return string.IsNullOrEmpty(value) ? null : value;
        }

        private static string Reply(string rootName, int code, string message, params XElement[] content)
        {
            return new XElement(rootName,
                new XElement("RETURN_CODE", code),
                new XElement("RETURN_MESSAGE", message),
                content).ToString(SaveOptions.DisableFormatting);
        }
    }
}
