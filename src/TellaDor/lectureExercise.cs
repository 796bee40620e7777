/*
 * Maps a lecture progress XML document onto nested classes. A LectureExercise holds a state and an
 * array of Lecture entries. Each Lecture holds its own state, scores, star and objective counts, a
 * hide flag and an array of Unit entries. Every value, numeric-looking ones included, is kept as a
 * string, so callers must parse them. The ToString overrides give one-line text summaries.
 */
using System.Xml.Serialization;

namespace TellaDor
{
  public class LectureExercise
  {
    public LectureExercise()
    {
    }

    [XmlElement("LECTURE_EXERCISE_STATE")]
    public string State { get; set; }

    /// <summary>
    /// XmlArrayItem without XmlArray keeps the property name as the wrapping element, so lectures
    /// sit as LECTURE children inside a lecture element.
    /// </summary>
    [XmlArrayItem("LECTURE")]
    public Lecture[] lecture { get; set; }

    public override string ToString()
    {
        // An array is formatted by its type name, not its contents, so the nested lectures do not
        // appear in this text.
        return string.Format("[LectureExercise: State={0}, Lecture={1}]", State, lecture);
    }

    /// <summary>
    /// Nested inside LectureExercise, so outside code refers to it as LectureExercise.Lecture; Unit
    /// below is nested the same way.
    /// </summary>
    public class Lecture
    {
      public Lecture()
      {
      }

      [XmlElement("LECTURE_STATE")]
      public string State { get; set; }

      [XmlElement("LECTURE_ID")]
      public string ID { get; set; }

      [XmlElement("LECTURE_CALIFICATION")]
      public string Calification { get; set; }

      [XmlElement("LECTURE_SCORE")]
      public string Score { get; set; }

      [XmlElement("LECTURE_STARS")]
      public string Stars { get; set; }

      [XmlElement("LECTURE_SCOREMAX")]
      public string ScoreMax { get; set; }

      [XmlElement("LECTURE_OBJECTIVES")]
      public string Objectives { get; set; }

      [XmlElement("LECTURE_OBJECTIVESMAX")]
      public string ObjectivesMax { get; set; }

      [XmlElement("HIDE_RESULTS")]
      public string HideResults { get; set; }

      /// <summary>
      /// Same pattern as lecture: UNIT items are wrapped in an element named Unit after the
      /// property.
      /// </summary>
      [XmlArrayItem("UNIT")]
      public Unit[] Unit { get; set; }

      public override string ToString()
      {
        return string.Format("[Lecture: State={0}, ID={1}, Calification={2}, Score={3}, Stars={4}, ScoreMax={5}, Objectives={6}, ObjectivesMax={7}, HideResults={8}, Unit={9}]", State, ID, Calification, Score, Stars, ScoreMax, Objectives, ObjectivesMax, HideResults, Unit);
      }
    }

    public class Unit
    {
      public Unit()
      {
      }

      [XmlElement("UNIT_STATE")]
      public string State { get; set; }

      [XmlElement("UNIT_ID")]
      public string ID { get; set; }

      [XmlElement("UNIT_CALIFICATION")]
      public string Calification { get; set; }

      [XmlElement("UNIT_SCORE")]
      public string Score { get; set; }

      [XmlElement("UNIT_STARS")]
      public string Stars { get; set; }

      [XmlElement("UNIT_SCOREMAX")]
      public string ScoreMax { get; set; }

      [XmlElement("UNIT_OBJECTIVES")]
      public string Objectives { get; set; }

      [XmlElement("UNIT_OBJECTIVESMAX")]
      public string ObjectivesMax { get; set; }

      public override string ToString()
      {
        return string.Format("[Unit: State={0}, ID={1}, Calification={2}, Score={3}, Stars={4}, ScoreMax={5}, Objectives={6}, ObjectivesMax={7}]", State, ID, Calification, Score, Stars, ScoreMax, Objectives, ObjectivesMax);
      }
    }
  }
}
