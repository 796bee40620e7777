/*
 * Extends the base exercise fields with a template and ignore lists of parameter ids, parameter
 * values and infraction ids, each filled through its own Add method and exposed read-only.
 */
namespace TellaDor
{
    public interface IExerciseConfiguration : IBaseExerciseConfiguration
    {
        IExerciseTemplate ExerciseTemplate { get; set; }

        string[] IgnoredParameters { get; }
        
        IgnoredParam[] IgnoredParametersValues { get; }
        
        string[] IgnoredInfractions { get; }

        void AddIgnoredParameter(string paramId);

        void AddIgnoredParameterValue(string paramId, string paramValue);

        void AddIgnoredInfraction(string infractionId);
    }
}
