/*
 * XML shape of a login request: a simulator-info element followed by fingerprint, biometric, ID
 * and WSQ strings for the student and the instructor, each under a fixed element name.
 */
using System.Xml;
using System.Xml.Serialization;
using TellaDor.Services.Interop;
using TellaDor.Services;

namespace TellaDor.Services
{
	/// <summary>
	/// Element names come from the attributes, so renaming a field leaves the XML unchanged;
	/// StudentCIP, for instance, is written as ALUMN_CPF.
	/// </summary>
	[XmlRoot("LOGIN_REQUEST")]
	public class LoginMessage
	{
		[XmlElement("SIM_INFO")]
		public SimulatorInfo simInfo;

		[XmlElement("STUDENT_FINGERPRINT")]
		public string StudentFingerprint;

		[XmlElement("ALUMN_BIO")]
		public string StudentBiometry;

		[XmlElement("ALUMN_CPF")]
		public string StudentCIP;


		[XmlElement("STUDENT_WSQ")]
		public string StudentWSQ;


		[XmlElement("INSTRUCTOR_FINGERPRINT")]
		public string InstructorFingerprint ;

		[XmlElement("INSTRUCTOR_BIO")]
		public string InstructorBiometry ;

		[XmlElement("INSTRUCTOR_CPF")]
		public string InstructorCIP ;

		[XmlElement("INSTRUCTOR_WSQ")]
		public string InstructorWSQ ;


		/// <summary>
		/// Lists every field in one line, fingerprint and biometric strings included.
		/// </summary>
		public override string ToString()
		{
			return string.Format("[LoginMessage: simInfo={0}, StudentFingerprint={1}, StudentBiometry={2}, StudentCIP={3}, StudentWSQ={4}, InstructorFingerprint={5}, InstructorBiometry={6}, InstructorCIP={7}, InstructorWSQ={8}]", simInfo, StudentFingerprint, StudentBiometry, StudentCIP, StudentWSQ, InstructorFingerprint, InstructorBiometry, InstructorCIP, InstructorWSQ);
		}
	}
}
