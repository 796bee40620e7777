/*
 * Creates the simulator and login FSM objects for the configured product, at most one of each
 * while the created object lives. Each method reads a prefab name from the product model and falls
 * back to a default configuration entry when that name is empty. It then instantiates the prefab
 * resource through the DI container, so the new object is injected, and caches the result.
 */
using TellaDor.Configuration;
using TellaDor.Log;
using UnityEngine;
using Zenject;

namespace TellaDor
{
	public class ProductFsmFactory
	{
		private DiContainer container;
		private IConfiguration configuration;
		private GameObject simulatorFsm;
		private GameObject loginFsm;

		readonly string logTag = "ProductFsmFactory";
        private TellaDor.Log.IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger();

		public ProductFsmFactory (DiContainer container, IConfiguration configuration)
		{
			this.container = container;
			this.configuration = configuration;
		}

		public GameObject CreateSimulatorFsm ()
		{
			// Unity's overloaded null check treats a destroyed object as null, so a destroyed
			// simulator FSM is instantiated again on the next call.
			if(simulatorFsm == null)
			{
				var fsmPrefabName = configuration.ProductModel.ProductSimulatorFsmPrefabName;
				logger.Log(logTag, "Instantiating Simulator FSM [" + fsmPrefabName + "] for product [" + configuration.ProductModel.ProductKey + "]");
				
				// A null or empty prefab name falls back to the Configuration_DefaultInitialFSM
				// entry.
				if(string.IsNullOrEmpty(fsmPrefabName))
				{
					logger.LogWarning(logTag, "Simulator FSM doesn't exists. Using default from Configuration");
					fsmPrefabName = configuration.GetStrValue("Configuration_DefaultInitialFSM");
				}

				simulatorFsm = container.InstantiatePrefabResource(fsmPrefabName);
			}

			return simulatorFsm;
		}

		public GameObject CreateLoginFsm()
		{
			if(loginFsm == null)
			{
				var fsmPrefabName = configuration.ProductModel.ProductLoginFsmPrefabName;
				logger.Log(logTag, "Instantiating Simulator FSM [" + fsmPrefabName + "] for product [" + configuration.ProductModel.ProductKey + "_" + configuration.Country + "]");
				
				// The same fallback applies to the login FSM, using the
				// Configuration_DefaultLoginFSM entry.
				if(string.IsNullOrEmpty(fsmPrefabName))
				{
					logger.LogWarning(logTag, "Login FSM doesn't exists. Using default from Configuration");
					fsmPrefabName = configuration.GetStrValue("Configuration_DefaultLoginFSM");
				}

				loginFsm = container.InstantiatePrefabResource(fsmPrefabName);	
			}
            return loginFsm;
		}
	}
}
