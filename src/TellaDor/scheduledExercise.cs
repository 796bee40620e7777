/*
 * Maps a scheduled exercise XML record: the assigned instructor's id and name, plus a lecture
 * configuration holding lecture and unit ids and a free exercise configuration.
 */
using System.Xml.Serialization;

namespace TellaDor
{
  public class ScheduledExercise
  {
    public ScheduledExercise()
    {
    }

    [XmlElement("ASSIGNED_INSTRUCTOR_ID")]
    public string AssignedInstructorId { get; set; }

    [XmlElement("ASSIGNED_INSTRUCTOR_NAME")]
    public string AssignedInstructorName { get; set; }

    /// <summary>
    /// Left null when the LECTURE_CONFIG element is absent; ToString then prints an empty value for
    /// it.
    /// </summary>
    [XmlElement("LECTURE_CONFIG")]
    public LectureConfig lectureConfig { get; set; }

    [XmlElement("FREE_EXERCISE_CONFIG")]
    public FreeExerciseConfig freeExerciseConfig { get; set; }

    public override string ToString()
    {
        return string.Format("[ScheduledExercise: AssignedInstructorId={0}, AssignedInstructorName={1}, lectureConfig={2}, freeExerciseConfig={3}]", AssignedInstructorId, AssignedInstructorName, lectureConfig, freeExerciseConfig);
    }
  }

  public class LectureConfig
  {
    public LectureConfig()
    {
    }

    [XmlElement("LECTURE_ID")]
    public string LectureID { get; set; }

    [XmlElement("UNIT_ID")]
    public string UnitID { get; set; }

    public override string ToString()
    {
        return string.Format("[LectureConfig: LectureID={0}, UnitID={1}]", LectureID, UnitID);
    }
  }
}
