/*
 * Publishes an exercise configuration together with its string parameter dictionary through a
 * single OnExerciseDataReceived event.
 */
using System.Collections.Generic;

namespace TellaDor.Services
{
    public delegate void ExerciseDataReceived(IExerciseConfiguration exerciseConfiguration, Dictionary<string, string> exerciseParams);

    public interface IExerciseDataEvent
    {
        event ExerciseDataReceived OnExerciseDataReceived;
    }
}
