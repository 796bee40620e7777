/*
 * Exercise id, title and description, plus a read-only ExerciseGameObjectFsmName.
 */
using UnityEngine;

namespace TellaDor
{
    public interface IExercise
    {
        string Id { get; set; }
        string Title { get; set; }
        string Description { get; set; }
        string ExerciseGameObjectFsmName { get; }
      
    }
}
