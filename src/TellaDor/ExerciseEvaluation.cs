    using System;
    using System.Xml.Serialization;
namespace TellaDor
{
    /*
        El porque de esta estructura:
        -En los PlayMaker Action peude ser accedidas las propiedades de tipo enum de una forma fatal: 
        Son accedidas como switch y genera un error donde si se cambia a nivel de codigo el PlayMaker no hace autorefactoring y no es consiente
        del nuevo elemento que fue seleccionado
        -PlayMaker accede a todas las propiedades validas de una instancia incluidos los metodos: Cuando el tipo de la propiedad es nuevamente
        una clase, las propiedades de la nueva clase son accesibles, lo que genera un error grave.
    */

    public abstract class ExerciseEvaluation
    {
        /// <summary>
        /// Evaluation outcome is expressed by subclass type rather than an enum, per the note
        /// above, so PlayMaker sees no enum switch or nested class members.
        /// </summary>
        protected float m_mark = 0.0f;

        public ExerciseEvaluation()
        {
        }

        public ExerciseEvaluation(float mark)
        {
            m_mark = mark;
        }

        /// <summary>
        /// Serialized as an attribute; a NotEvaluated instance keeps the default 0 since it offers
        /// no mark constructor.
        /// </summary>
        [XmlAttribute]
        public float mark
        {
            set
            {
                m_mark = value;
            }
            get
            {
                return m_mark;
            }
        }

    }    

    public class NotEvaluated : ExerciseEvaluation
    {
        public NotEvaluated()
        {
        }
    }

    public class Passed : ExerciseEvaluation
    {
        public Passed()
        {
        }

        public Passed(float mark)
            :
            base(mark)
        {
        }
    }

    public class Failed : ExerciseEvaluation
    {
        public Failed()
        {
        }

        public Failed(float mark)
            :
            base(mark)
        {
        }
    }

    //Configuracion de Criterios de evaluacion

    public class ExerciseEvaluationCriteriaConfig
    {
        /// <summary>
        /// Holds only the criteria id; the criteria themselves are looked up elsewhere by this
        /// string.
        /// </summary>
        private string m_evaluationCriteriaid;

        public ExerciseEvaluationCriteriaConfig()
        {
        }

        public ExerciseEvaluationCriteriaConfig(string evaluationCriteriaId)
        {
            m_evaluationCriteriaid = evaluationCriteriaId;
        }

        [XmlAttribute]
        public string evaluationCriteriaId
        {
            set
            {
                m_evaluationCriteriaid = value;
            }
            get
            {
                return m_evaluationCriteriaid;
            }
        }
    }
}
