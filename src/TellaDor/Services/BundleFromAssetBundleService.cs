using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Zenject;
using TellaDor.Exceptions;
using TellaDor.Log;
using TellaDor.Services.AssetBundleSystem;
using DistantLights;

namespace TellaDor.Services
{
	/// <summary>
	/// Load Asset Bundles
	/// </summary>
	public class BundleFromAssetBundleService : SMKBehaviour, IBundleService, IGlobalService, IService
	{
		#region Members
		[Inject] protected IErrorHandler errorHandler;
		[Inject] private TellaDor.Configuration.IConfiguration configuration;
		[Inject] private ErrorResolver errorResolver;
		private BundleManager bundleManager;

		/// <summary>
		/// Bundle service log
		/// </summary>
		private readonly string logTag = typeof(BundleFromAssetBundleService).ToString();

		/// <summary>
		/// How to show logs
		/// </summary>
		protected IExtendedLogger logger  = LogManager.Instance.GetLogger();
		#endregion


		#region Events
		/// <summary>
		/// Notify Bundle Version available
		/// </summary>
		public event BundleManagerVersion OnBundleVersionResult;

		/// <summary>
		/// Notify the name of the bundle being loaded.
		/// </summary>
		public event LoadingBundle OnLoadingBundle;

		/// <summary>
		/// Bundle Service is ready.
		/// </summary>
		public event ServiceReady OnServiceReady;
		public event ServiceInitializationFailed OnServiceFailed;
		#endregion

		#region Properties
		/// <summary>
		/// Service name
		/// </summary>
		public string ServiceName 
		{ 
			get{ 
				return "BundleFromAssetBundleService";
			}
		}
		/// <summary>
		/// True if the Bundle Service is ready to use.
		/// </summary>
		public bool IsServiceReady { get; private set; }
		#endregion

		#region MonoBehaviour
		protected override void SMKAwake()
		{
			//Link the controller with the service.
			bundleManager = GetComponentInChildren<BundleManager>();
			// Wiring happens in Awake so that BundleManager can report back, for example through
			// NotifyBundleLoad, before any loading starts. This needs a BundleManager on this
			// object or on one of its children.
			bundleManager.BundleService = this;
		}
		#endregion

		#region Global Initialization
		/// <summary>
		/// Global Initialization as requires for init EnvironmentSimulation.
		/// </summary>
		public void GlobalInitialization()
		{
			// Guards only against a second start once initialization has succeeded. Two calls made
			// before it finishes will both start InitBundleService.
			if(!IsServiceReady)
				StartCoroutine(InitBundleService());
		}

		/// <summary>
		/// Inits the bundle service.
		/// </summary>
		/// <returns>The bundle service.</returns>
		private IEnumerator InitBundleService()
		{
			//Localizator configuration
			bundleManager.BundleLocalizator = new BundleLocalizator(configuration, errorResolver);
			// Waits for every manifest to load before checking space, because
			// BundleSufficientSpace and latestversion are only meaningful after LoadManifests has
			// finished.
			yield return StartCoroutine(PreloadBundlesAndCache());
			
			// When space is short the service never becomes ready, so GlobalInitialization will
			// start the whole initialization again on its next call.
			if(bundleManager.BundleSufficientSpace)
			{
				// The version is announced before IsServiceReady is set and before OnServiceReady
				// fires, so version listeners run ahead of ready listeners.
				TreatBundleVersion(bundleManager.latestversion);
				IsServiceReady = true;
				if(OnServiceReady != null)
					OnServiceReady(this);
			}
			else
			{
				string message = "BundleFromAssetBundleService: There are not enough space for loading assetbundles properly.";
				//There are not enough space
				((ILogger)logger).LogError(logTag, message);
				// The same error codes, 21 and 11, go to the error handler, to the OnServiceFailed
				// listeners and to the logged exception, so all three report the same failure.
				errorHandler.RaiseError(ErrorCodes.GROUP_BUNDLES, ErrorCodes.CODE_BUNDLES_ERROR_NOT_ENOUGH_SPACE, message);
				if(OnServiceFailed != null)
					OnServiceFailed(this, ErrorCodes.GROUP_BUNDLES, ErrorCodes.CODE_BUNDLES_ERROR_NOT_ENOUGH_SPACE, message);
				((ILogger)logger).LogException(new SMKException(ErrorCodes.GROUP_BUNDLES, ErrorCodes.CODE_BUNDLES_ERROR_NOT_ENOUGH_SPACE, message));
			}
		}

		/// <summary>
		/// Preloads the bundles and cache.
		/// </summary>
		/// <returns>The bundles and cache.</returns>
		private IEnumerator PreloadBundlesAndCache()
		{
			
			// The manifest paths in the configuration are relative. Each entry is changed in place
			// in the returned array.
			string[] paths = configuration.GetStrDomain("Configuration_BundleManifest_Path");
			//Get AssetBundle relative root path ("plugins") as the asset bundles is on their own (check makefile).
			string AppPath = Application.dataPath.Substring(0, Application.dataPath.LastIndexOf('/'));
			// Strips two trailing path segments from Application.dataPath. For example,
			// "/opt/sim/App/Data" becomes "/opt/sim/App" and then "/opt/sim". The manifest paths
			// are resolved from that directory.
			AppPath = AppPath.Substring(0, AppPath.LastIndexOf('/'));
			// Need to adapt path to an absolute one.
			for(int i = 0; i < paths.Length; i++)
			{
				paths[i] = AppPath + "/" + paths[i];
			}
			yield return StartCoroutine(bundleManager.LoadManifests(paths));
		}
		#endregion

		#region IBundleService
		/// <summary>
		/// Read latest bundleversion and return it as a string in format: YYYYMMDD.X-CC_LL
		/// </summary>
		/// <returns>The latest version available</returns>
		public string ReadLatestVersion()
		{
			// A non-empty public version takes priority, and the manifest's latest version is used
			// only as the fallback.
			string version = VersionReader.GetPublicVersion();
			if(!string.IsNullOrEmpty(version))
				return version;
			return bundleManager.latestversion;
		}
	
		/// <summary>
		/// Read the version of each bundle.
		/// </summary>
		/// <returns>A map with tuples bundle name - version</returns>
		public Dictionary<string, string> ReadManifestVersions()
		{
			// Hands out the manager's own dictionary rather than a copy, so changes made by
			// callers reach the manager.
			return bundleManager.versions;
		}
		
		///<summary>
		/// Load the specified name.
		/// </summary>
		/// <param name = "name" > Name of the asset.</param>
		/// <param name="onLoad">Action called when the asset is loaded</param> 
		public void LoadAsset(string name, Action<UnityEngine.Object> onLoad)
		{
			
			// Asset names are lowercased before lookup. A null name throws here, in the caller's
			// frame, before the coroutine starts.
			StartCoroutine(LoadAssetAsync(name.ToLower(), onLoad));
		}
		
		/// <summary>
		/// Load the specified name and extension.
		/// </summary>
		/// <param name = "name" > Name of the asset.</param>
		/// <param id = "extension" > Extension of the asset.</param>
		/// <param name="onLoad">Action called when the asset is loaded</param>
		public void LoadAsset(string name, string extension, Action<UnityEngine.Object> onLoad)
		{
			// The extension is added before lowercasing, so the extension also ends up lowercased
			// by the single-name overload.
			LoadAsset(name.ToBundleStringWithExtension(extension), onLoad);
		}
		
		/// <summary>
		/// Load the specified name and extension.
		/// </summary>
		/// <param name = "name" > Names of the assets.</param>
		/// <param name="onLoad">Action called when the assets are loaded</param>
		public void LoadAssets(string[] names, Action<UnityEngine.Object[]> onLoad)
		{
			StartCoroutine(LoadAssetsAsync(names, onLoad));
		}
		
		/// <summary>
		/// Load the specified name and extension.
		/// </summary>
		/// <param name = "name" > Names of the assets.</param>
		/// <param id = "extension" > Extension of the assets.</param>
		/// <param name="onLoad">Action called when the assets are loaded</param>
		public void LoadAssets(string[] names, string extension, Action<UnityEngine.Object[]> onLoad)
		{
			string[] namesWithExtension = new string[names.Length];
			for(int i = 0; i < names.Length; i++)
			{
				// Here each name is lowercased before the extension is added, and the array
				// overload then does no lowercasing of its own. This is unlike the single-asset
				// path, where the whole combined string is lowercased.
				namesWithExtension[i] = names[i].ToLower().ToBundleStringWithExtension(extension);
				
			}
			LoadAssets(namesWithExtension, onLoad);
		}
		
		/// <summary>
		/// Load all assets from bundle
		/// </summary>
		/// <param name="bundleName">Bundle name</param>
		/// <param name="onLoad">On Load event Callback</param>
		public void LoadAllAssetsFromBundle(string bundleName, Action<UnityEngine.Object[]> onLoad)
		{
			// ToLowerInvariant is used here, while the asset paths use culture-sensitive ToLower,
			// so the two can differ under some locales.
			StartCoroutine(bundleManager.LoadAllTheAssetsOfABundle(bundleName.ToLowerInvariant(), onLoad));
		}
		/// <summary>
		/// Loads the scene.
		/// </summary>
		/// <param name="sceneName">Scene name.</param>
		public void LoadScene(string sceneName, Action<string, BundleLoadStatus> onStatusChanged)
		{
			StartCoroutine(LoadSceneAsync(sceneName, false, onStatusChanged, null, null));
		}

		/// <summary>
		/// Loads the scene.
		/// </summary>
		/// <param name="sceneName">Scene name.</param>
		public void LoadScene(string sceneName, Action<string, BundleLoadStatus> onStatusChanged, Action<DiContainer> onPreBinding,
		                      Action<DiContainer> onPostBinding)
		{
			StartCoroutine(LoadSceneAsync(sceneName, false, onStatusChanged, onPreBinding, onPostBinding));
		}

		/// <summary>
		/// Loads the scene.
		/// </summary>
		/// <param name="sceneName">Scene name.</param>
		public void LoadSceneAdditive(string sceneName, Action<string, BundleLoadStatus> onStatusChanged)
		{
			StartCoroutine(LoadSceneAsync(sceneName, true, onStatusChanged, null, null));
		}

		/// <summary>
		/// Loads the scene.
		/// </summary>
		/// <param name="sceneName">Scene name.</param>
		public void LoadSceneAdditive(string sceneName, Action<string, BundleLoadStatus> onStatusChanged,
		                              Action<DiContainer> onPreBinding, Action<DiContainer> onPostBinding)
		{
			StartCoroutine(LoadSceneAsync(sceneName, true, onStatusChanged, onPreBinding, onPostBinding));
		}

		/// <summary>
		/// Loads the scenes.
		/// </summary>
		/// <param name="sceneNames">Scenes names</param>
		public void LoadMultiplesScenes(string[] sceneNames, Action<string, BundleLoadStatus> onStatusChanged)
		{
			StartCoroutine(LoadMultipleScenesAsync(sceneNames, false, onStatusChanged, null, null));
		}

		/// <summary>
		/// Loads the scenes.
		/// </summary>
		/// <param name="sceneNames">Scenes names</param>
		public void LoadMultiplesScenes(string[] sceneNames, Action<string, BundleLoadStatus> onStatusChanged,
		                                Action<DiContainer> onPreBinding, Action<DiContainer> onPostBinding)
		{
			StartCoroutine(LoadMultipleScenesAsync(sceneNames, false, onStatusChanged, onPreBinding, onPostBinding));
		}
		
		/// <summary>
		/// Loads the additive scenes.
		/// </summary>
		/// <param name="sceneNames">Scenes names</param>
		public void LoadMultiplesScenesAdditive(string[] sceneNames, Action<string, BundleLoadStatus> onStatusChanged)
		{
			StartCoroutine(LoadMultipleScenesAsync(sceneNames, true, onStatusChanged, null, null));
		}


		/// <summary>
		/// Loads the additive scenes.
		/// </summary>
		/// <param name="sceneNames">Scenes names</param>
		public void LoadMultiplesScenesAdditive(string[] sceneNames, Action<string, BundleLoadStatus> onStatusChanged,
		                                        Action<DiContainer> onPreBinding, Action<DiContainer> onPostBinding)
		{
			StartCoroutine(LoadMultipleScenesAsync(sceneNames, true, onStatusChanged, onPreBinding, onPostBinding));
		}

		/// <summary>
		/// Load the scene bundle
		/// </summary>
		/// <param name="name">Scene name</param>
		/// <param name="OnBundleLoaded">OnBundleLoadedCallback</param>
		public void LoadSceneBundle(string sceneName, Action OnBundleLoaded)
		{
			// The scene name is passed on without lowercasing, so any case matching is left to
			// BundleManager.
			StartCoroutine(bundleManager.LoadSceneBundle(sceneName,OnBundleLoaded));
		}
		#endregion
		
		#region Private Coroutine methods
		/// <summary>
		/// Load the specified asset with name.
		/// </summary>
		/// <param name="name">Asset name</param>
		/// <param name="onLoad">Action onLoad</param>
		public IEnumerator LoadAssetAsync(string name, Action<UnityEngine.Object> onLoad)
		{
			yield return StartCoroutine(bundleManager.LoadAsset(name, onLoad));
		}
		
		/// <summary>
		/// Load the specified asset with names.
		/// </summary>
		/// <param name="name">Asset names.</param>
		/// <param name="onLoad">Action onLoad</param>
		public IEnumerator LoadAssetsAsync(string[] names, Action<UnityEngine.Object[]> onLoad)
		{
			yield return StartCoroutine(bundleManager.LoadAssets(names, onLoad));
		}

		/// <summary>
		/// Loads the scene asynchronously.
		/// </summary>
		/// <returns>The scene async.</returns>
		/// <param name="name">Name.</param>
		private IEnumerator LoadSceneAsync(string name, bool isAdditive, Action<string, BundleLoadStatus> onStatusChanged,
		                                   Action<DiContainer> onPreBinding, Action<DiContainer> onPostBinding)
		{
			yield return StartCoroutine(bundleManager.LoadScene(name, isAdditive, onStatusChanged, onPreBinding, onPostBinding));
		}

		/// <summary>
		/// Loads the scenes asynchronously.
		/// </summary>
		/// <returns>The scene async.</returns>
		/// <param name="names">Names.</param>
		private IEnumerator LoadMultipleScenesAsync(string[] names, bool isAdditive, Action<string, BundleLoadStatus> onStatusChanged,
		                                            Action<DiContainer> onPreBinding, Action<DiContainer> onPostBinding)
		{
			yield return StartCoroutine(bundleManager.LoadScenes(names, isAdditive, onStatusChanged, onPreBinding, onPostBinding));
		}
		#endregion

		#region JALTALOR
		public override void SMKOnDisable()
		{
		}
		#endregion

		#region Public Methods
		
		/// <summary>
		/// Gets the localizated scenes.
		/// </summary>
		/// <description>
		/// returns scenes names with fittable for the current localisation and product running.
		/// </description>
		/// <returns>The localizated scenes.</returns>
		/// <param name="bundlename">Bundlename.</param>
		/// <param name="loadSceneFrom">load scene from Bundle or AssetBundle</param>
		public string[] GetLocalizatedScenes(string name, LoadFromSource loadSceneFrom = LoadFromSource.Bundle)
		{
			if(loadSceneFrom == LoadFromSource.Bundle)
				return bundleManager.GetLocalizedScenes(name);
			
			// Any source other than Bundle returns null, so callers must be ready for a null
			// result.
			return null;
		}

		/// <summary>
		/// Notifies the bundle load.
		/// </summary>
		/// <param name="bundleName">Bundle name.</param>
		public void NotifyBundleLoad(string bundleName)
		{
			// Having no subscribers is allowed, in which case the notification is simply dropped.
			if(ObjectUtil.IsNotNull(OnLoadingBundle))
			{
				OnLoadingBundle(bundleName);
			}
		}
		
		/// <summary>
		/// Unload scene bundle.
		/// </summary>
		/// <param name="name">Scene name</param>
		public void UnloadSceneBundle(string sceneName)
		{
			bundleManager.UnloadSceneBundle(sceneName);
		}
		
		public void InitBundlesForScene()
		{
			bundleManager.InitBundlesForScene();
		}
		
		/// <summary>
		/// Unloads the bundle.
		/// </summary>
		/// <returns><c>true</c>, if bundle was unloaded, <c>false</c> otherwise.</returns>
		/// <param name="bundleName">Bundle name.</param>
		/// <param name="clean">If set to <c>true</c> clean.</param>
		public bool UnloadBundle(string bundleName, bool clean)
		{
			return bundleManager.UnloadBundle(bundleName, clean);
		}

		/// <summary>
		/// Unloads the assets.
		/// </summary>
		public void UnloadBundles()
		{
			// Bundle assets are released first so that UnloadUnusedAssets can then reclaim
			// whatever they referenced, and the forced GC afterwards collects the managed side.
			bundleManager.UnloadAssets();
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}

		/// <summary>
		/// Treats the bundle version.
		/// </summary>
		/// <description>
		/// Returns a valid version.
		/// </description>
		/// <param name="result">Version from server</param>
		public void TreatBundleVersion(string result)
		{
			// The version string is passed on unchanged, and nothing is raised when there are no
			// listeners.
			if(ObjectUtil.IsNotNull(OnBundleVersionResult))
			{
				OnBundleVersionResult(result);
			}
		}

		/// <summary>
		/// Loads from resources.
		/// </summary>
		/// <returns>The from resources.</returns>
		/// <param name="name">Name.</param>
		/// <param name="onLoad">On load.</param>
		public void LoadFromResources(string name, Action<UnityEngine.Object> onLoad)
		{
			bundleManager.LoadFromResources(name, onLoad);
		}
		#endregion
	}
}
