using TellaDor.Services;
using TellaDor.HUD;
using UnityEngine.Networking;
using Zenject;
using TellaDor.Log;
using System.Collections.Generic;

namespace TellaDor.Services.Orchestrator.Plugins
{
    public class NetInitializeFirstStepPlugin : BaseOrchestratorPlugin, INetInitializeFirstStepPlugin
    {
        [Inject]
        INetworkService netService;

        [Inject]
        INetworkMessageService netMessageService;

        [Inject]
        ICoroutineService coroutineService;

        public override void Initialize(IHUDMessage progressMessage)
        {
            base.Initialize(progressMessage);
            coroutineService.StartCoroutine(this, WaitUntilConnected());
        }

        /// <summary>
        /// Polls once per frame until connected, then tells the server the client is not ready yet
        /// (the next step marks it ready once the scene's objects are spawned). It waits one second,
        /// for the server's answer, before finishing the step.
        /// </summary>
        IEnumerator<float> WaitUntilConnected()
        {
            while (! netService.IsConnected())
            {
                yield return CoroutineUtils.WaitForTheNextFrame();
            }
            netMessageService.ClientSendMessageToServer(NetMessageType.CLIENT_NOT_READY);
            yield return CoroutineUtils.WaitForSeconds(1f);
            Finish();
        }

        private void Finish()
        {
            // Stops this plugin's coroutines before reporting completion.
            coroutineService.StopAllCoroutines(this);
            Initialized();
        }

        public override void Dispose()
        {
            Disposed();
        }
    }
}
