/*
 * Maps the LOGIN_RESPONSE XML document for XmlSerializer. Each public field is bound to the child
 * element named in its attribute, and nested elements are read into their own types. The empty
 * public constructor lets XmlSerializer create instances. ToString renders every field on one
 * line, showing nested objects through their own ToString.
 */
using System.Xml.Serialization;

namespace TellaDor.Services
{
	[XmlRootAttribute("LOGIN_RESPONSE")]
	public class LoginResponse
	{
		[XmlElementAttribute("SESSION_TIME")]
		public string SessionTime;

		[XmlElementAttribute("FREE_EXERCISE")]
		public FreeExercise freeExercise;

		[XmlElementAttribute("ALCOHOL_TEST")]
		public AlcoholTest alcoholTest;

		[XmlElementAttribute("RETURN_CODE")]
		public string ReturnCode;

		[XmlElementAttribute("RETURN_MESSAGE")]
		public string ReturnMessage;

		[XmlElementAttribute("STUDENT_PROFILE")]
		public BaseStudent StudentProfile;

		[XmlElementAttribute("LECTURE_EXERCISE")]
		public LectureExercise lectureExercise;

		[XmlElementAttribute("SCHEDULED_EXERCISE")]
		public ScheduledExercise scheduledExercise;


		public LoginResponse ()
		{

		}

		public override string ToString ()
		{
			return string.Format ("[LoginResponse: SessionTime={0}, freeExercise={1}, alcoholTest={2}, ReturnCode={3}, ReturnMessage={4}, StudentProfile={5}, LectureExercise={6}, ScheduledExercise={7}]", SessionTime, freeExercise, alcoholTest, ReturnCode, ReturnMessage, StudentProfile, lectureExercise, scheduledExercise);
		}


	}
}
