/*
 * Defines the XML body sent as SESSION_END_REQUEST. It holds simulator info, student and
 * instructor identification fields, the session id, a status, begin and end times as strings, and
 * optional free-exercise results. Unlike the begin request, the student id element here is named
 * STUDENT_ID.
 */
using System.Xml.Serialization;

namespace TellaDor.Services
{
	[XmlRootAttribute("SESSION_END_REQUEST")]
	public class SessionEndRequestMessage
	{

		public SessionEndRequestMessage ()
		{
		}

		[XmlElementAttribute("SIM_INFO")]
		public SimulatorInfo SimulatorInfo {
			get;
			set;
		}

		[XmlElementAttribute("STUDENT_ID")]
		public string StudentID {
			get;
			set;
		}

		[XmlElementAttribute("STUDENT_FINGERPRINT")]
		public string StudentFingerprint {
			get;
			set;
		}

		[XmlElementAttribute("INSTRUCTOR_FINGERPRINT")]
		public string InstructorFingerprint {
			get;
			set;
		}

		[XmlElementAttribute("ALUM_BIO")]
		public string AlumBio {
			get;
			set;
		}

		[XmlElementAttribute("ALUMN_CPF")]
		public string AlumCPF {
			get;
			set;
		}

		[XmlElementAttribute("INSTRUCTOR_BIO")]
		public string InstructorBio {
			get;
			set;
		}

		[XmlElementAttribute("INSTRUCTOR_CPF")]
		public string InstructorCPF {
			get;
			set;
		}

		[XmlElementAttribute("STUDENT_WSQ")]
		public string StudentWSQ {
			get;
			set;
		}

		[XmlElementAttribute("INSTRUCTOR_WSQ")]
		public string InstructorWSQ {
			get;
			set;
		}

		[XmlElementAttribute("SESSION_ID")]
		public string SessionID {
			get;
			set;
		}

		[XmlElementAttribute("STATUS")]
		public string Status {
			get;
			set;
		}

		[XmlElementAttribute("BEGIN_TIME")]
		public string BeginTime {
			get;
			set;
		}

		[XmlElementAttribute("END_TIME")]
		public string EndTime {
			get;
			set;
		}

		[XmlElementAttribute("FREE_EXERCISE_RESULT")]
		public FreeExerciseResults FreeExerciseResults {
			get;
			set;
		}

		/// <summary>
		/// Follows the XmlSerializer ShouldSerialize convention, so FREE_EXERCISE_RESULT is written
		/// only when ObjectUtil.IsNotNull reports true for FreeExerciseResults.
		/// </summary>
		public bool ShouldSerializeFreeExerciseResults(){
			
			return ObjectUtil.IsNotNull (FreeExerciseResults);

		}


		/// <summary>
		/// Lists every property except FreeExerciseResults.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("SimulatorInfo: {0}, StudentID: {1}, StudentFingerprint: {2}, InstructorFingerprint: {3}, AlumBio: {4}, AlumCPF: {5}, InstructorBio: {6}, InstructorCPF: {7}, StudentWSQ: {8}, InstructorWSQ: {9}, SessionID: {10}, Status: {11}, BeginTime: {12}, EndTime: {13}", SimulatorInfo, StudentID, StudentFingerprint, InstructorFingerprint, AlumBio, AlumCPF, InstructorBio, InstructorCPF, StudentWSQ, InstructorWSQ, SessionID, Status, BeginTime, EndTime);
		}
	}
}
