using UnityEngine.Networking;
using DistantLights;

namespace TellaDor.Services
{
    /// <summary>
    /// Loaded
    /// </summary>
    public delegate void SceneryLoaded(string scenery);

    /// <summary>
    /// The known sceneries.
    /// </summary>
    public enum TScenary
    {
        MountainPass,
        Mineland,
        Crossland,
        Highwayland,
        Overtakeland,
        Roundaboutland,
        Testland,
        Cityland,
        DirtTrack,
        Warehouse
    }

    /// <summary>
    /// Global service that loads scenery scenes and raises OnSceneryLoaded.
    /// </summary>
    public interface ISceneryService : IGlobalService
    {
        /// <summary>
        /// Holds the data for the current scenery.
        /// </summary>
        SceneryData SceneryData { get; set; }

        /// <summary>
        /// Tells where scenes are loaded from.
        /// </summary>
        LoadFromSource LoadSceneFrom { get; }

        //Event that triggers when a new scenario is loaded
        event SceneryLoaded OnSceneryLoaded;

        /// <summary>
        /// Load the scene scenery names passed if the scene is available
        /// Use the service loader flag to check the scene avaialbility.
        /// </summary>
        void LoadScene(string sceneName);

        /// <summary>
        /// Load the scene scenery names passed if the scene is available
        /// Use the service loader flag to check the scene avaialbility.
        /// Use only for additive scenarios, optional parameter note: do not empty scene and do not set base
        /// </summary>
        void LoadSceneAdditive(string sceneName);
    }
}
