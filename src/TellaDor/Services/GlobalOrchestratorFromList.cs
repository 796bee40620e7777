/*
 * Brings up the global services one at a time, in the order given by an injected list of interface
 * types, and then raises OnInitializationComplete. Initialize first pairs each injected service
 * with one listed interface it implements, then starts the service mapped to the first listed
 * type. Each new ready report advances a shared index, reports progress and starts the next
 * service, until the index passes the end of the list. A later type with no paired service stops
 * the sequence with an error and OnLoadFailed. The class also shows the loading screen once the
 * GUI service is ready and tracks whether a simulation is running.
 */
using System;
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Log;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
	public class GlobalOrchestratorFromList
	{
		/// <summary>
		/// The order in which services start; its count is the divisor of every progress value.
		/// </summary>
		[Inject(Id = "globalInitializationOrder")]
		private List<Type> initializationOrder;

		[Inject]
		private List<IGlobalService> globalServices;

		[Inject]
		private ProductFsmFactory fsmFactory;

		[Inject]
		private IGUIService _guiService;
        
		public bool AreServiceInitialized {
			get;
			private set;
		}

		protected IExtendedLogger logger = LogManager.Instance.GetLogger();
		/// <summary>
		/// Tag for every log line: the class name with its namespace removed.
		/// </summary>
		private readonly string logTag = typeof(GlobalOrchestratorFromList).ToString().RemoveNamespaceFromClassName();

		[Inject]
		TellaDor.Exceptions.IErrorHandler errorHandler;

		/// <summary>
		/// Position in initializationOrder of the service now starting; only a first ready report
		/// from a new concrete type advances it.
		/// </summary>
		private int serviceIndex;

		/// <summary>
		/// Concrete types already seen ready in this run, so a repeated ready report from one type
		/// does not move the index twice.
		/// </summary>
		private List<Type> alreadyInitializedServices = new List<Type>();

		public event Action OnInitializationComplete;
		public event LoadProgress OnLoadProgress;
		public event LoadComplete OnLoadComplete;
		public event LoadFailed OnLoadFailed;

		private Dictionary<Type, IGlobalService> map = new Dictionary<Type, IGlobalService>();
		/// <summary>
		/// Unsubscribes itself first, so the screen changes once per Initialize call; the
		/// orchestrator itself travels in the screen data.
		/// </summary>
		private void SetLoadingScreen(IService service)
		{
            _guiService.OnServiceReady -= SetLoadingScreen;
            var data = ScriptableObject.CreateInstance<GlobalOrchestratorScreenData>();
			data.GlobalOrchestrator = this;
			_guiService.ChangeScreen("LoadingSimulatorScreen", data);
		}

		public void Initialize()
		{
            // Subscribed before mapping and starting, so a ready report raised during the sequence
            // below is heard.
            _guiService.OnServiceReady += SetLoadingScreen;
            MapInterfacesToServices();
			InitializeGlobalServices();
		}

		private void MapInterfacesToServices()
		{
			logger.Log(logTag, "Mapping Interfaces with services");

			// Each service is paired with the first of its interfaces that is in the order list
			// and not yet taken; a service with none stays unmapped, and of two services sharing a
			// listed interface the second falls to its next listed one, if any.
			for (int i = 0; i < globalServices.Count; i ++) 
			{
				Type[] interfaces = globalServices [i].GetType().GetInterfaces();
				bool found = false;
				for (int j = 0; j < interfaces.Length && ! found; j ++) 
				{
					if( initializationOrder.Contains(interfaces[j]) && ! map.ContainsKey(interfaces[j]) )
					{
						MapInterfaceToService(interfaces[j], globalServices[i]);
						found = true;
					}
				}
			}
		}

		private void MapInterfaceToService(Type interfaceService, IGlobalService service)
		{
			map.Add(interfaceService, service);
			string message = string.Format("{0} -> {1}", interfaceService.ToString().RemoveNamespaceFromClassName(), service.ToString().RemoveNamespaceFromClassName());
			logger.Log(logTag, message);
		}

		private void InitializeGlobalServices()
		{
            logger.Log(logTag, "Initializing Global Services");
			if(OnLoadProgress!= null)
			{
				// Progress before any service is ready, e.g. 1/4 = 0.25 with four listed types;
				// later reports use (serviceIndex + 1) / count.
				OnLoadProgress(string.Empty, (float)1 / (float) initializationOrder.Count);
			}
			IGlobalService service;
			if( map.TryGetValue(initializationOrder[serviceIndex],out service))
			{
				logger.Log(logTag, "Trying to initialize " + service.ServiceName.RemoveNamespaceFromClassName());
				StartService(service);
			}
		}

		/// <summary>
		/// A service already ready (a run after the boot's) reports at once; the others initialise.
		/// </summary>
		private void StartService(IGlobalService service)
		{
			// Handlers are attached before the ready check, so a service that reports ready from
			// inside GlobalInitialization is still heard.
			service.OnServiceReady += HandleOnGlobalServiceInitialized;
			service.OnServiceFailed += HandleOnGlobalServiceInitializationFailed;
			if (service.IsServiceReady)
				HandleOnGlobalServiceInitialized(service);
			else
				service.GlobalInitialization();
		}

		private void HandleOnGlobalServiceInitialized(IService service) 
		{
			logger.Log(logTag, service.ServiceName.RemoveNamespaceFromClassName() + " is ready");
			// Detached at once, so later events from this service do not re-enter the sequence.
			service.OnServiceReady -= HandleOnGlobalServiceInitialized;
			service.OnServiceFailed -= HandleOnGlobalServiceInitializationFailed;

			if (alreadyInitializedServices.Contains(service.GetType())) 
			{
				return;
			}
			
			alreadyInitializedServices.Add(service.GetType());

			serviceIndex ++;

			// With four types, the fourth ready report raises serviceIndex to 4, which ends the
			// sequence.
			if (serviceIndex >= initializationOrder.Count) 
			{
				StartSimulator();
				return;
			}

			IGlobalService nextService;
			if( map.TryGetValue(initializationOrder[serviceIndex], out nextService))
			{
				if(OnLoadProgress!= null)
				{
					// After the first service is ready, serviceIndex is 1 and progress is (1 + 1)
					// / 4 = 0.5 with four types, tagged with the name of the service just
					// finished.
					OnLoadProgress(service.ServiceName, (float)(serviceIndex +1) / (float) initializationOrder.Count);
				}
				StartService(nextService);
			}
			else
			{
				// The error handler and OnLoadFailed get the same group, code and message, and no
				// further service is started.
				string message = "Service [" + initializationOrder[serviceIndex] + "] is not set in the map";
				errorHandler.RaiseError(30, 5, message);

				if (OnLoadFailed != null) 
				{
					OnLoadFailed (30, 5, message);
				}
			}
		}

		private void HandleOnGlobalServiceInitializationFailed(IService service, int groupError, int errorCode, string reason)
		{
			// Passes on the service's own group, code and reason; the index does not move, so
			// nothing further starts from here.
			errorHandler.RaiseError(groupError, errorCode, reason);
			
			if (OnLoadFailed != null) 
			{
				OnLoadFailed (groupError, errorCode, reason);
			}
		}

		private void StartSimulator()
		{
			logger.Log(logTag, "---- Starting Simulation");

			AreServiceInitialized = true;
			// Resetting the index and the services seen ready allows Initialize to run the
			// sequence again from the first entry.
			serviceIndex = 0;
			alreadyInitializedServices.Clear();

			if (OnInitializationComplete != null) 
			{
				OnInitializationComplete();
			}
		}

		/// <summary>
		/// True from the simulation's start to its end, for what is made while it runs.
		/// </summary>
		public bool InSimulation { get; private set; }

		public event Action OnBackFromSimulationEvent;
		/// <summary>
		/// Clears the flag before raising the event, so listeners already see InSimulation false.
		/// </summary>
		public void OnBackFromSimulation() {
			InSimulation = false;
			if (OnBackFromSimulationEvent.IsNotNull ()) {
				OnBackFromSimulationEvent ();
			}
		}
		public event Action OnGoToSimulationEvent;
		/// <summary>
		/// Sets the flag before raising the event, so listeners already see InSimulation true.
		/// </summary>
		public void OnGoToSimulation() {
			InSimulation = true;
			if (OnGoToSimulationEvent.IsNotNull ()) {
				OnGoToSimulationEvent ();
			}
		}
	}
}
