/*
 * Defines the XML body of a session-begin request. The body carries simulator info, session and
 * participant identification fields, and the simulation type. It can also hold an optional
 * free-exercise configuration and an optional lecture reference, the latter a LetureDefinition
 * with lecture and unit ids. Property names do not always match element names: StudentID is
 * written as STUDENT_CPF, and AlumCPF as ALUMN_CPF.
 */
using System.Xml.Serialization;

namespace TellaDor.Services
{
	[XmlRootAttribute("SESSION_BEGIN_REQUEST")]
	public class SessionBeginRequestMessage
	{

		public SessionBeginRequestMessage ()
		{
		}

		[XmlElementAttribute("SIM_INFO")]
		public SimulatorInfo SimulatorInfo {
			get;
			set;
		}

		[XmlElementAttribute("SESSION_ID")]
		public string SessionID {
			get;
			set;
		}

		[XmlElementAttribute("STUDENT_CPF")]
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

		[XmlElementAttribute("SIMULATION_TYPE")]
		public string SimulationType {
			get;
			set;
		}

		[XmlElementAttribute("FREE_EXERCISE")]
		public FreeExerciseConfig FreeExercise {
			get;
			set;
		}

		[XmlElementAttribute("LECTURE")]
		public LetureDefinition LectureExercise {
			get;
			set;
		}

		/// <summary>
		/// XmlSerializer calls a public ShouldSerialize method named after a property to decide
		/// whether to write that element. So LECTURE is emitted only when ObjectUtil.IsNotNull
		/// reports true for LectureExercise, and FREE_EXERCISE follows the same rule below.
		/// </summary>
		public bool ShouldSerializeLectureExercise(){

			return ObjectUtil.IsNotNull (LectureExercise);

		}
		public bool ShouldSerializeFreeExercise(){

			return ObjectUtil.IsNotNull (FreeExercise);

		}

		public override string ToString ()
		{
			return string.Format ("SimulatorInfo: {0}, SessionID: {1}, StudentID: {2}, StudentFingerprint: {3}, InstructorFingerprint: {4}, AlumBio: {5}, AlumCPF: {6}, InstructorBio: {7}, InstructorCPF: {8}, StudentWSQ: {9}, InstructorWSQ: {10}, SimulationType: {11}, FreeExercise: {12}, LectureExercise: {13}", SimulatorInfo, SessionID, StudentID, StudentFingerprint, InstructorFingerprint, AlumBio, AlumCPF, InstructorBio, InstructorCPF, StudentWSQ, InstructorWSQ, SimulationType, FreeExercise, LectureExercise);
		}

	}
	public class LetureDefinition{

		public LetureDefinition ()
		{
		}

		[XmlElementAttribute("LECTURE_ID")]
		public string LectureID {
			get;
			set;
		}

		[XmlElementAttribute("UNIT_ID")]
		public string UnitID {
			get;
			set;
		}

		public override string ToString ()
		{
			return string.Format ("LectureID: {0}, UnitID: {1}", LectureID, UnitID);
		}

	}
}
