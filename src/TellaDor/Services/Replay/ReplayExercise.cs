using System.Collections.Generic;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// The exercise a replay was recorded in: its configuration and its parameters.
    /// </summary>
    public class ReplayExercise
    {
        public IExerciseConfiguration exerciseConfiguration;
        public Dictionary<string, string> ExerciseParams = new Dictionary<string, string>();
    }
}
