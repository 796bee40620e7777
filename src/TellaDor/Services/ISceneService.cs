/*
 * Per-scene service lifecycle: initialize with the exercise configuration, finalize, and handle
 * the end of the exercise.
 */
namespace TellaDor.Services
{
    public interface ISceneService : IService
    {
        void InitializeInScene(IExerciseConfiguration exerciseConfiguration);
        void FinalizeInScene();
        void OnExerciseEndInScene();
    }
}
