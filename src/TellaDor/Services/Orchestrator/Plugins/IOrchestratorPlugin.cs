using TellaDor.HUD;
using System;

namespace TellaDor.Services.Orchestrator.Plugins {
    /// <summary>
    /// Delegate for OrchestratorPlugin error events
    /// </summary>
    /// <param name="groupCode">Error group</param>
    /// <param name="errorCode">Error code</param>
    /// <param name="reason">A human readable reason for the error</param>
    public delegate void OrchestratorPluginErrorEvent(int groupCode, int errorCode, string reason);
    /// <summary>
    /// Delegate for Orchestrator events
    /// </summary>
    /// <param name="plugin">Original plugin</param>
    public delegate void OrchestratorPluginEvent(IOrchestratorPlugin plugin);


    /// <summary>
    /// An interface to be implemented for serializable OrchestratorPlugin 
    /// </summary>
    public interface IOrchestratorPlugin {
        /// <summary>
        /// Event to be triggered after this plugin has been successfully initialized
        /// </summary>
        event OrchestratorPluginEvent OnPluginInitialized;
        /// <summary>
        /// Event to be triggered after is method Dispose has been called and all resources are deleted
        /// </summary>
        event OrchestratorPluginEvent OnPluginDisposed;
        /// <summary>
        /// Event to be triggered after a fatal error ocurred in the plugin initialization 
        /// </summary>
        event OrchestratorPluginErrorEvent OnPluginError;
        /// <summary>
        /// En the plugin starts, triggered by the Orchestrator
        /// </summary>
        /// <param name="progressMessage">An optional IHudMessage for progress indication</param>
        void Initialize(IHUDMessage progressMessage);
        /// <summary>
        /// Delete all allocated resources in the plugin
        /// </summary>
        void Dispose();
    }

    /// <summary>
    /// Besides Initialize and Dispose from IOrchestratorPlugin, a loader plugin has one
    /// finalization hook for the scene and one for the exercise. Every implementer must provide
    /// both, even if one of them does nothing.
    /// </summary>
    public interface IServicesLoaderPlugin : IOrchestratorPlugin {
        void FinalizeInScene();
        void FinalizeInExercixe();
    }
}
