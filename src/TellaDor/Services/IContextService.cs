using System.Collections.Generic;
using MovementEffects;

namespace TellaDor.Services
{
    /// <summary>
    /// Servicio para hacer visibles las variables configurables estaticas del ejercicio y las lecturas del Playmaker
    /// Esta primera version no guarda ningun estado, limitándose a pasar el servicio en <see cref="ISceneService"/>
    /// </summary>
    public interface IContextService : IGlobalService
    {
        /// <summary>
        /// Resets the session context.
        /// </summary>
        void Clear();

        /// <summary>
        /// Instructor and student of the current session.
        /// </summary>
        IInstructor CurrentInstructor { get; }

        IStudent CurrentStudent { get; }

        /// <summary>
        /// Indica si Los parametros actuales del ejercicio ya han sido validados por primera vez
        /// </summary>
        bool ExerciseParametersAreValid();

        /// <summary>
        /// Notifica que los parametros del ejercicio han sido validados
        /// </summary>
        event System.Action OnExerciseParametersValidated;

        /// <summary>
        /// Validar los parametros cargados de disco y de consola
        /// </summary>
        void ValidateParameters(Dictionary<string, string> parameters);

        /// <summary>
        /// Parametros del ejercicio que viajan por consola
        /// Normal y diccionario
        /// </summary>
        Dictionary<string, string> CurrentExerciseParameteres { get;}

        /// <summary>
        /// Statistics para enviar a socrates y enviar a sim y pi con flag fog pasando por config
        /// </summary>
        Dictionary<string, string> CurrentExerciseStatistics { get; set; }

        /// <summary>
        /// Statistics as XML text.
        /// </summary>
        string XmlStatistics { get; set; }

        /// <summary>
        /// Configuration of the running exercise.
        /// </summary>
        IExerciseConfiguration CurrentExerciseConfiguration { get; set; }

        /// <summary>
        /// Getter para consultar las variables estaticas exporadas por lso componentes registrados
        /// en el servicio con método RegiesterSceneService
        /// </summary>
        T GetVariableValue<T>(string name);

        /// <summary>
        /// Setter de variable en cacje segun su tipo inferido
        /// </summary>
        /// <typeparam name="T">Tipo de datos de la variable cuyo valor se fija</typeparam>
        /// <param name="name">Nombre de la variable</param>
        /// <param name="value">Valor que se asigna</param>
        void SetVariableValue<T>(string name, T value);

        /// <summary>
        /// Clase que define todos los parámetros del simulador que deben mandarse a Socrates
        /// </summary>
        SimulatorInfo CurrentSimulatorInfo { get; set; }
    }
}
