/*
 * Defines data classes that XmlSerializer maps to and from exercise result settings. These cover
 * whether to show the result panel, score bounds, a replay file path, telemetry monitors and
 * frequency, a star count, an evaluation criteria id, the exit cause, event ids and the allowed
 * evaluation outcomes. Each class pairs a private field with a public property marked XmlAttribute
 * or XmlElement, and has the parameterless constructor XmlSerializer needs.
 * ExerciseResultConfiguration gathers the others as child elements, while ExerciseResult holds
 * lists of infraction logs and events plus a string-to-string statistics map.
 */
using System.Xml.Serialization;
using UnityEngine;
using TellaDor.PlayMaker.Actions;

namespace TellaDor
{
    /// <summary>
    /// Wraps one replay file path, written as the replayfilepath attribute of its element.
    /// </summary>
    public class ExerciseReplayConfiguration
    {
        private string m_replayfilepath;

        public ExerciseReplayConfiguration()
        {
        }

        public ExerciseReplayConfiguration(string replayfilepath)
        {
            m_replayfilepath = replayfilepath;
        }

        [XmlAttribute]
        public string replayfilepath
        {
            set
            {
                m_replayfilepath = value;
            }
            get
            {
                return m_replayfilepath;
            }
        }

    }

    /// <summary>
    /// The score, replay, telemetry, supermario, evaluation criteria, event id and evaluation
    /// properties are references, so any element absent from the XML leaves that property null;
    /// readers should check before use.
    /// </summary>
    public class ExerciseResultConfiguration : ScriptableObject
    {

        private bool m_showresultpanel = false;
        private ExerciseScoreConfiguration m_score;
        private ExerciseReplayConfiguration m_replay;
        private ExerciseTelemetryConfiguration m_telemetry;
        private ExerciseSuperMarioConfiguration m_supermario;
        private ExerciseEvaluationCriteriaConfig m_evaluationcriteria;
        private ExecutionExitCause _exitCause;
        private string[] m_eventsid;
        private ExerciseEvaluation[] m_exerciseevaluationposibilities;

        public ExerciseResultConfiguration()
        {	
        }

        /// <summary>
        /// Sets every field except the exit cause, which keeps its default until ExerciseExitCause
        /// is assigned.
        /// </summary>
        public ExerciseResultConfiguration(bool showresultpanel, ExerciseScoreConfiguration score, ExerciseReplayConfiguration replay, ExerciseTelemetryConfiguration telemetry, ExerciseEvaluation[] exerciseevaluationposibilities, ExerciseSuperMarioConfiguration supermario, ExerciseEvaluationCriteriaConfig evaluationcriteria, string[] eventsid)
        {
            m_showresultpanel = showresultpanel;
            m_score = score;
            m_replay = replay;
            m_telemetry = telemetry;
            m_exerciseevaluationposibilities = exerciseevaluationposibilities;
            m_supermario = supermario;
            m_evaluationcriteria = evaluationcriteria;
            m_eventsid = eventsid;
        }

        [XmlAttribute]
        public bool showresultpanel
        {
            set
            {
                m_showresultpanel = value;
            }
            get
            {
                return m_showresultpanel;
            }
        }

        [XmlElement]
        public ExerciseScoreConfiguration score
        {
            set
            {
                m_score = value;
            }
            get
            {
                return m_score;
            }
        }

        [XmlElement]
        public ExerciseReplayConfiguration replay
        {
            set
            {
                m_replay = value;
            }
            get
            {
                return m_replay;
            }
        }

        [XmlElement]
        public ExerciseTelemetryConfiguration telemetry
        {
            set
            {
                m_telemetry = value;
            }
            get
            {
                return m_telemetry;
            }
        }

        [XmlElement]
        public ExerciseSuperMarioConfiguration supermario
        {
            set
            {
                m_supermario = value;
            }
            get
            {
                return m_supermario;
            }
        }

        [XmlElement]
        public  ExerciseEvaluationCriteriaConfig evaluationcriteria
        {
            set
            {
                m_evaluationcriteria = value;
            }
            get
            {
                return m_evaluationcriteria;
            }
        }

        [XmlElement]
        public ExecutionExitCause ExerciseExitCause
        {
            set
            {
                _exitCause = value;
            }
            get
            {
                return _exitCause;
            }
        }

        /// <summary>
        /// XmlElement on an array writes each id as its own eventsid element directly under the
        /// parent, with no wrapping element.
        /// </summary>
        [XmlElement]
        public string[] eventsid
        {
            set
            {
                m_eventsid = value;
            }
            get
            {
                return m_eventsid;
            }
        }

        /// <summary>
        /// The XmlArrayItem list lets the serializer keep each entry's concrete type: a Passed
        /// entry is written as a Passed element, with its mark as an attribute, and read back as
        /// Passed. A subclass not listed here cannot be serialized in this array.
        /// </summary>
        [XmlArrayItem("ExerciseEvaluation", typeof(ExerciseEvaluation))]
        [XmlArrayItem("NotEvaluated", typeof(NotEvaluated))]
        [XmlArrayItem("Passed", typeof(Passed))]
        [XmlArrayItem("Failed", typeof(Failed))]
        public ExerciseEvaluation[] exerciseevaluationposibilities
        {
            set
            {
                m_exerciseevaluationposibilities = value;
            }
            get
            {
                return m_exerciseevaluationposibilities;
            }
        }

    }

    /// <summary>
    /// Holds score bounds and a panel flag, all written as attributes; the bounds are stored as
    /// given and never compared.
    /// </summary>
    public class ExerciseScoreConfiguration
    {
        private int m_minpoints = 0;
        private int m_maxpoints;
        private bool m_showscorepanel;

        public ExerciseScoreConfiguration()
        {
        }

        public ExerciseScoreConfiguration(int minpoints, int maxpoints, bool showscorepanel)
        {
            m_minpoints = minpoints;
            m_maxpoints = maxpoints;
            m_showscorepanel = showscorepanel;
        }

        [XmlAttribute]
        public int minpoints
        {
            set
            {
                m_minpoints = value;
            }
            get
            {
                return m_minpoints;
            }
        }

        [XmlAttribute]
        public int maxpoints
        {
            set
            {
                m_maxpoints = value;
            }
            get
            {
                return m_maxpoints;
            }
        }

        [XmlAttribute]
        public bool showscorepanel
        {
            set
            {
                m_showscorepanel = value;
            }
            get
            {
                return m_showscorepanel;
            }
        }

    }

    /// <summary>
    /// Holds a star count and a display flag, both attributes, defaulting to 0 and false.
    /// </summary>
    public class ExerciseSuperMarioConfiguration
    {
        private int m_starsnumber = 0;
        private bool m_showsupermario = false;

        public ExerciseSuperMarioConfiguration()
        {
        }

        public ExerciseSuperMarioConfiguration(int starsnumber, bool m_showsupermario)
        {
            m_starsnumber = starsnumber;
            // The parameter shares the field's name, so this. is what makes the assignment reach
            // the field; without it the parameter would be assigned to itself.
            this.m_showsupermario = m_showsupermario;
        }

        [XmlAttribute]
        public int starsnumber
        {
            set
            {
                m_starsnumber = value;
            }
            get
            {
                return m_starsnumber;
            }
        }

        [XmlAttribute]
        public bool showsupermario
        {
            set
            {
                m_showsupermario = value;
            }
            get
            {
                return m_showsupermario;
            }
        }

    }
    /// <summary>
    /// Holds monitor ids, each written as its own monitorids element, and a frequency attribute
    /// defaulting to 0.
    /// </summary>
    public class ExerciseTelemetryConfiguration
    {
        private string[] m_monitorids;
        private float m_frequency = 0;

        public ExerciseTelemetryConfiguration()
        {	
        }

        public ExerciseTelemetryConfiguration(string[] monitorids, float m_frequency)
        {
            m_monitorids = monitorids;
            // As in ExerciseSuperMarioConfiguration, this. is needed because the parameter hides
            // the field of the same name.
            this.m_frequency = m_frequency;
        }

        [XmlElement]
        public string[] monitorids
        {
            set
            {
                m_monitorids = value;
            }
            get
            {
                return m_monitorids;
            }
        }

        [XmlAttribute]
        public float frequency
        {
            set
            {
                m_frequency = value;
            }
            get
            {
                return m_frequency;
            }
        }	
    }

    /// <summary>
    /// Unlike the configuration classes, these properties carry no XML attributes, and the lists
    /// and dictionary stay null until assigned.
    /// </summary>
    public class ExerciseResult : ScriptableObject, IExerciseResult
    {
        public ExerciseResult() { }
        private System.Collections.Generic.List<InfractionHistoryLog> _Infractions;
        private System.Collections.Generic.List<EventHistory> _Events;
        private System.Collections.Generic.Dictionary<string, string> _Statistics;
        public System.Collections.Generic.List<InfractionHistoryLog> Infractions
        {
            set
            {
                _Infractions = value;
            }
            get
            {
                return _Infractions;
            }
        }
        public System.Collections.Generic.List<EventHistory> Events
        {
            set
            {
                _Events = value;
            }
            get
            {
                return _Events;
            }
        }

        public System.Collections.Generic.Dictionary<string, string> Statistics
        {
            set
            {
                _Statistics = value;
            }
            get
            {
                return _Statistics;
            }
        }
    } //fin de la clase ExerciseResult


}
