using TellaDor.Services;
using TellaDor.HUD;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;
using TellaDor.Log;

namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Spawns all the objects that must be spawn by the server via the network
    /// </summary>
    public class NetInitializeSecondStepPlugin : BaseOrchestratorPlugin, INetInitializeSecondStepPlugin
    {
        [Inject]
        INetworkService netService;

        /// <summary>
        /// Spawns scene objects before marking the client ready, then finishes synchronously.
        /// </summary>
        public override void Initialize(IHUDMessage progressMessage)
        {
            base.Initialize(progressMessage);

            netService.SpawnSceneObjects();
            netService.SetClientReady();

            Initialized();
        }

        public override void Dispose()
        {
            Disposed();
        }
    }
}
