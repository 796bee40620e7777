/*
 * Holds the simulator identification that session requests send as their SIM_INFO element: serial
 * number, hardware id, IP and test mode. Each is a public field bound to an XML element. The
 * parameterless constructor serves XmlSerializer, and the other constructor sets all four fields
 * at once.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace TellaDor.Services{
	public class SimulatorInfo :ScriptableObject
	{
		[XmlElementAttribute("SERIAL_NUMBER")]
		public string SerialNumber;
		[XmlElementAttribute("HWID")]
		public string HWID;
		[XmlElementAttribute("SIM_IP")]
		public string IP;
		[XmlElementAttribute("TEST_MODE")]
		public string TestMode;


		public SimulatorInfo ()
		{}

		public SimulatorInfo (string serialNumber, string hWID, string iP, string testMode)
		{
			SerialNumber = serialNumber;
			HWID = hWID;
			IP = iP;
			TestMode = testMode;
		}

		public override string ToString ()
		{
			return string.Format ("[SimulatorInfo: SerialNumber={0}, HWID={1}, IP={2}, TestMode={3}]", SerialNumber, HWID, IP, TestMode);
		}

	}
}
