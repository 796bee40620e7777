/*
 * String parameters plus an exercise configuration, neither of which Unity serializes, so code
 * sets both.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TellaDor.HUD{
    public class HUDExerciseConfirmScreenData : ScriptableObject {

        public Dictionary<string, string> Params;
        public IExerciseConfiguration ExerciseConfiguration;
    }
}
