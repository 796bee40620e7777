/*
 * Orchestration contract for loading and tearing down an exercise. Events report load progress,
 * completion and readiness. It collects participants for scene initialization, scene finalization
 * and exercise finalization, and has calls that start scene finalization and the exercise end.
 */
using System;

namespace TellaDor.Services
{
    /// <summary>
    /// Load progress
    /// </summary>
    public delegate void LoadProgress(string message, float progress);

    /// <summary>
    /// Load Complete
    /// </summary>
    public delegate void LoadComplete();

    /// <summary>
    /// A load failure reports an error group, an error code and a text reason.
    /// </summary>
    public delegate void LoadFailed(int errorGroup, int errorCode, string reason);

    public delegate void LoadingBundle(string bundleName);

    public interface IOrchestrator
    {
        /// <summary>
        /// OrchestratorReady lets callers check readiness directly instead of waiting for the Ready
        /// event.
        /// </summary>
        bool OrchestratorReady { get; }

        void Init();

        void InvokeFinalizeInScene(System.Action onFinish);

        void InvokeEndExercise();

        //Events
        event LoadProgress OnLoadProgress;

        event LoadComplete OnLoadComplete;

        event Action<IOrchestrator> Ready;

        //Subscribe method
        void SubscribeInitializeInScene(IInitializeInScene initializeInScene);


        /// <summary>
        /// Subscribes an object to the finalization flow
        /// </summary>
        void SubscribeFinalizeInExercise(IFinalizeInExercise finalizeInExercise);
        void SubscribeFinalizeInScene(IFinalizeInScene finalizeInScene);
    }
}
