using System.Collections.Generic;

namespace TellaDor.Services.Orchestrator.Plugins {
    /// <summary>
    /// Defines an interface for an ExerciseConfiguration plugin
    /// </summary>
    public interface IExerciseConfigurationPlugin : IOrchestratorPlugin {
        /// <summary>
        /// Exposes the contained IExerciseCofiguration object
        /// </summary>
        IExerciseConfiguration ExerciseConfiguration { get; }
        /// <summary>
        /// Exposes a dictionary defining alternative command-line params for the exercise and its value
        /// </summary>
        Dictionary<string, string> ExerciseParams { get; }
    }
}
