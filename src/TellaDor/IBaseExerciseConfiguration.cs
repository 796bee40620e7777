/*
 * Shared exercise fields: id, title and description text, a Param array, string arrays of
 * environment presets and infractions, and a scenery string.
 */
using System.Dynamic;

namespace TellaDor
{
    public interface IBaseExerciseConfiguration
    {
        string Id { get; set; }
        string Title { get; set; }
        string Description { get; set; }

        Configuration.Param[] Parameters { get; set; }
        string[] EnvironmentPresets { get; set; }
        string[] Infractions { get; set; }
        string Scenery { get; set; }
    }
}
