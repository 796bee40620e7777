/*
 * Template extending the base exercise fields with paired Add and Remove methods for parameter
 * references, environment presets and infraction references.
 */
namespace TellaDor
{
    public interface IExerciseTemplate : IBaseExerciseConfiguration
    {
        void AddParameterReference(TellaDor.Configuration.Param paramId);
        void RemoveParameterReference(TellaDor.Configuration.Param paramId);

        void AddEnvironmentPreset(string presetId);
        void RemoveEnvironmentPreset(string presetId);

        void AddInfractionReference(string infractionId);
        void RemoveInfractionReference(string infractionId);

    }
}
