/*
 * Holds per-session simulator context: the current student and instructor, exercise parameters and
 * statistics, configuration, simulator info, and a name-keyed store of arbitrary values.
 * ValidateParameters stores a parameter set and marks it valid. Clear wipes the session data and
 * the flag. GlobalInitialization marks the service ready and raises OnServiceReady.
 */
using System.Collections.Generic;
using System;

using UnityEngine;

namespace TellaDor.Services
{
    public class ContextService : IContextService
    {
        /// <summary>
        /// Values are stored boxed as object, so their type is checked only when read, by the cast
        /// in GetVariableValue.
        /// </summary>
        Dictionary<String, object> _variables;

        protected Boolean m_IsServiceReady = false;

        public event ServiceReady OnServiceReady;

        public event ServiceInitializationFailed OnServiceFailed;

        public virtual string ServiceName
        {
            // Returns the runtime type's full name, for example TellaDor.Services.ContextService
            // for this class.
            get { return this.GetType().ToString(); }
        }

        public bool IsServiceReady
        {
            get { return m_IsServiceReady; }
            protected set { m_IsServiceReady = value; }
        }

        /// <summary>
        /// The instructor is optional and may be null, which Clear allows for.
        /// </summary>
        public ContextService(IStudent student, [Zenject.InjectOptional] IInstructor instructor)
        {
            this._variables = new Dictionary<string, object>();

            CurrentStudent = student;
            CurrentInstructor = instructor;
        }

        [Zenject.InjectOptional]
        public IInstructor CurrentInstructor { get; private set; }

        [Zenject.Inject]
        public IStudent CurrentStudent { get; private set; }

        public event Action OnExerciseParametersValidated;

        private Dictionary<string, string> _CurrentExerciseParameteres = null;
        /// <summary>
        /// The dictionary is created empty on first read, so this getter never returns null.
        /// </summary>
        public Dictionary<string, string> CurrentExerciseParameteres
        {
            get
            {
                if (_CurrentExerciseParameteres == null)
                {
                    _CurrentExerciseParameteres = new Dictionary<string, string>();
                }
                return _CurrentExerciseParameteres;
            }
            private set { _CurrentExerciseParameteres = value; }
        }

        Dictionary<string, string> _CurrentExerciseStatistics = null;
        public Dictionary<string, string> CurrentExerciseStatistics
        {
            get
            {
                if (_CurrentExerciseStatistics == null)
                {
                    _CurrentExerciseStatistics = new Dictionary<string, string>();
                }
                return _CurrentExerciseStatistics;
            }
            set
            {
                _CurrentExerciseStatistics = value;
            }

        }

        String _XmlStatistics;
        public String XmlStatistics
        {
            get
            {
                return _XmlStatistics;
            }
            set
            {
                _XmlStatistics = value;
            }
        }

        bool parametersValidated = false;

        public bool ExerciseParametersAreValid()
        {
            return parametersValidated;
        }


        /// <summary>
        /// An empty dictionary is ignored, leaving earlier parameters, the valid flag and listeners
        /// as they were. Otherwise the caller's own dictionary is kept rather than a copy, so a
        /// later Clear empties that same object.
        /// </summary>
        public void ValidateParameters(Dictionary<string, string> parameters)
        {
            if (parameters.Count == 0)
            {
                return;
            }
            CurrentExerciseParameteres = parameters;
            parametersValidated = true;
            if (ObjectUtil.IsNotNull(OnExerciseParametersValidated))
            {
                OnExerciseParametersValidated();
            }
        }

        IExerciseConfiguration _CurrentExerciseConfiguration;

        public IExerciseConfiguration CurrentExerciseConfiguration
        {
            get { return _CurrentExerciseConfiguration; }
            set { _CurrentExerciseConfiguration = value; }
        }



        SimulatorInfo _CurrentSimulatorInfo;
        public SimulatorInfo CurrentSimulatorInfo
        {
            get { return _CurrentSimulatorInfo; }
            set { _CurrentSimulatorInfo = value; }
        }

        /// <summary>
        /// Empties the dictionaries in place rather than replacing them, and resets the validation
        /// flag. The exercise configuration, simulator info, XML statistics and ready state are
        /// kept.
        /// </summary>
        public void Clear()
        {
            if (CurrentStudent != null)
            {
                CurrentStudent.Reset();
            }
            if (CurrentInstructor != null)
            {
                CurrentInstructor.Reset();
            }

            _variables.Clear();

            if (_CurrentExerciseParameteres != null)
            {
                _CurrentExerciseParameteres.Clear();
            }

            if (_CurrentExerciseStatistics != null)
            {
                _CurrentExerciseStatistics.Clear();
            }

            parametersValidated = false;
        }

        /// <summary>
        /// Puede usarse para ciertas acciones de inicializacion de algunos servicios
        /// </summary>
        public void GlobalInitialization()
        {
            m_IsServiceReady = true;
            if (OnServiceReady != null)
            {
                OnServiceReady(this);
            }
        }


        /// <summary>
        /// Missing names give default(T). The cast unboxes, so T must match the stored type: a
        /// value stored as int and read as long throws InvalidCastException.
        /// </summary>
        public T GetVariableValue<T>(String name)
        {
            if (_variables.ContainsKey(name))
            {
                return (T)_variables[name];
            }

            return default(T);
        }


        public void SetVariableValue<T>(String name, T value)
        {
            // The indexer adds or overwrites, so setting an existing name replaces its value.
            _variables[name] = value;
        }


    }
}
