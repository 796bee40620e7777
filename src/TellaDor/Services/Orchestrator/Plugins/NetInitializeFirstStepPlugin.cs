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
        /// Polls once per frame until connected, then tells the server the client is ready. It
        /// waits one second before finishing the step.
        /// </summary>
        IEnumerator<float> WaitUntilConnected()
        {
            while (! netService.IsConnected())
            {
                yield return CoroutineUtils.WaitForTheNextFrame();
            }
            netMessageService.ClientSendMessageToServer(NetworkMessageTypes.CLIENT_READY);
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
