using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Launches the start state on all the objects that need it
    /// </summary>
    public class NetInitializeThirdStepPlugin : BaseOrchestratorPlugin, INetInitializeThirdStepPlugin
    {
		/// <summary>
		/// Calls Start directly on every NetAuthorityBehaviour in the scene, rather than waiting
		/// for Unity's own Start call, so these objects start during this step.
		/// </summary>
		public override void Initialize(IHUDMessage progressMessage)
		{
			base.Initialize(progressMessage);
            var authBeheaviours = Object.FindObjectsOfType<NetAuthorityBehaviour>();
            foreach (var item in authBeheaviours)
            {
                item.Start();
            }
			Initialized ();
		}

		public override void Dispose()
		{
			Disposed ();
		}
    }
}
