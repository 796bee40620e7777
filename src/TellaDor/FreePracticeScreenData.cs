using UnityEngine;

namespace TellaDor
{
    /// <summary>
    /// Login payload of a free practice: the exercise configuration the trainee drives.
    /// </summary>
    public class FreePracticeScreenData : ScriptableObject
    {
        public IExerciseConfiguration ExerciseConfiguration;
    }
}
