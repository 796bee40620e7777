using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

/// <summary>
/// Loads a scene asynchronously, replacing the loaded ones or added to them, giving its scene
/// context's container extra bindings before its installers run (onPreBinding) and a look at it
/// after they have (onPostBinding). The coroutine ends once the scene is loaded.
/// </summary>
public static class ZenjectAsyncLoadLevel
{
	public static IEnumerator LoadScene(string sceneName, bool isAdditive, Action<DiContainer> onPreBinding, Action<DiContainer> onPostBinding)
	{
		SceneContext.ExtraBindingsInstallMethod = onPreBinding;
		SceneContext.ExtraPostInstallMethod = onPostBinding;
		AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName, isAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
		yield return operation;
		SceneContext.ExtraBindingsInstallMethod = null;
		SceneContext.ExtraPostInstallMethod = null;
	}
}
