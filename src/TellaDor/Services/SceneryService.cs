using DistantLights;
using TellaDor.Log;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace TellaDor.Services
{
	/// <summary>
	/// The scenery service: loads a scenery's scene (its bundle first when scenes come from bundles)
	/// and, whenever a scene holding a SceneryData is loaded, by it or by anyone else, takes that
	/// data as the current scenery's and raises OnSceneryLoaded with the scene's name.
	/// </summary>
	public class SceneryService : ISceneryService
	{
		[InjectOptional]
		private IBundleService bundleService;

		private readonly IExtendedLogger logger = LogManager.Instance.GetLogger();
		private readonly string logTag = typeof(SceneryService).ToString().RemoveNamespaceFromClassName();

		public event ServiceReady OnServiceReady;
		public event ServiceInitializationFailed OnServiceFailed;
		public event SceneryLoaded OnSceneryLoaded;

		public string ServiceName
		{
			get { return GetType().Name; }
		}

		public bool IsServiceReady { get; private set; }

		public SceneryData SceneryData { get; set; }

		/// <summary>
		/// Scenes come from bundles when there is a bundle service, else from the project.
		/// </summary>
		public LoadFromSource LoadSceneFrom
		{
			get { return ObjectUtil.IsNull(bundleService) ? LoadFromSource.Project : LoadFromSource.Bundle; }
		}

		public void GlobalInitialization()
		{
			if (!IsServiceReady)
			{
				SceneManager.sceneLoaded += HandleOnSceneLoaded;
			}
			IsServiceReady = true;
			if (OnServiceReady != null)
			{
				OnServiceReady(this);
			}
		}

		public void LoadScene(string sceneName)
		{
			Load(sceneName, LoadSceneMode.Single);
		}

		public void LoadSceneAdditive(string sceneName)
		{
			Load(sceneName, LoadSceneMode.Additive);
		}

		/// <summary>
		/// From bundles the scene loads once its bundle has finished loading.
		/// </summary>
		private void Load(string sceneName, LoadSceneMode mode)
		{
			logger.Log(logTag, "Loading scenery " + sceneName);
			if (LoadSceneFrom == LoadFromSource.Project)
			{
				SceneManager.LoadScene(sceneName, mode);
				return;
			}

			bundleService.LoadSceneBundle(sceneName, () => SceneManager.LoadScene(sceneName, mode));
		}

		private void HandleOnSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			foreach (GameObject root in scene.GetRootGameObjects())
			{
				SceneryData data = root.GetComponentInChildren<SceneryData>(true);
				if (data != null)
				{
					SceneryData = data;
					logger.Log(logTag, "Scenery loaded " + scene.name);
					if (OnSceneryLoaded != null)
					{
						OnSceneryLoaded(scene.name);
					}
					return;
				}
			}
		}
	}
}
