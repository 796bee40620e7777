/*
 * Starts the product once the global services are initialized. After injection it either starts at
 * once, or subscribes to the orchestrator's completion and failure events and triggers
 * initialization from a coroutine. Starting creates the simulator and login FSMs through the
 * factory and sends the initial event to the simulator FSM.
 */
using System.Collections;
using TellaDor.Log;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor
{
	
	public class ProductConfigurator : MonoBehaviour
	{
		/// <summary>
		/// Initial FSM event name
		/// </summary>
		public string InitialFSMEventName = "StartSimulator";
        private TellaDor.Log.IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger();
        readonly string logTag = typeof(ProductConfigurator).Name.ToString();

        private GlobalOrchestratorFromList _globalOrchestrator;

		private ProductFsmFactory _fsmFactory;

		private bool _LoadFailed = false;

        [Inject]
		void Resolve (GlobalOrchestratorFromList orchestrator, ProductFsmFactory productFsmFactory)
		{
			_globalOrchestrator = orchestrator;
			_fsmFactory = productFsmFactory;
            
            if(_globalOrchestrator.AreServiceInitialized){
                StartSimulator();
            }else{
                // The handlers are attached before Initialize runs, so the completion raised
                // during initialization is observed.
                _globalOrchestrator.OnInitializationComplete += HandleOnInitializationComplete;
                _globalOrchestrator.OnLoadFailed += HandleOnLoadFailed;
                StartCoroutine(Initialize());
            }
		}

		IEnumerator Initialize()
		{
			// Initialization is deferred by 0.1 seconds instead of running inside the injection
			// call.
			yield return new WaitForSeconds(0.1f);
			_globalOrchestrator.Initialize();
		}

		private void HandleOnInitializationComplete()
		{
			_globalOrchestrator.OnInitializationComplete -= HandleOnInitializationComplete;
			StartSimulator();
		}
		
		/// <summary>
		/// Only the reason text is logged; the error group and code are not used, and this handler
		/// stays subscribed.
		/// </summary>
		private void HandleOnLoadFailed(int errorGroup, int errorCode, string reason)
		{
            logger.LogError(logTag, reason);
		}

		private void StartSimulator()
		{
			 GameObject simulatorFsm = _fsmFactory.CreateSimulatorFsm();
			 GameObject loginFsm = _fsmFactory.CreateLoginFsm();

			// The simulator prefab must carry a PlayMakerFSM; the login FSM is created but
			// receives no event here.
			PlayMakerFSM fsm = simulatorFsm.GetComponent<PlayMakerFSM>();
			fsm.SendEvent(InitialFSMEventName);
		}
		
	}
}
