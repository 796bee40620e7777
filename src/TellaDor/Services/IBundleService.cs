/*
 * Global asset bundle service. It loads assets singly or in batches, loads scenes singly,
 * additively or in groups, and unloads bundles. Version data flows through ReadLatestVersion,
 * ReadManifestVersions and OnBundleVersionResult; that event's delegate takes one string, as
 * TreatBundleVersion does. The LoadScene and LoadMultiplesScenes families report progress through
 * a callback taking a scene name and a BundleLoadStatus. Their overloads with onPreBinding and
 * onPostBinding also hand the caller a Zenject DiContainer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenject;
using DistantLights;

namespace TellaDor.Services
{
    public interface IBundleService : IGlobalService
    {
        event BundleManagerVersion OnBundleVersionResult;

        event LoadingBundle OnLoadingBundle;

        string ReadLatestVersion();

        Dictionary<string, string> ReadManifestVersions();

        void LoadAsset(string name, Action<UnityEngine.Object> onLoad);

        /// <summary>
        /// These overloads take an extension string next to the name or names.
        /// </summary>
        void LoadAsset(string name, string extension, Action<UnityEngine.Object> onLoad);

        void LoadAssets(string[] names, Action<UnityEngine.Object[]> onLoad);

        void LoadAssets(string[] names, string extension, Action<UnityEngine.Object[]> onLoad);

        void LoadFromResources(string name, Action<UnityEngine.Object> onLoad);

        void LoadAllAssetsFromBundle(string bundleName, Action<UnityEngine.Object[]> onLoad);

        /// <summary>
        /// The Async variants return an IEnumerator for the caller to iterate, while the other
        /// loaders return void and answer only through onLoad.
        /// </summary>
        IEnumerator LoadAssetAsync(string name, Action<UnityEngine.Object> onLoad);

        IEnumerator LoadAssetsAsync(string[] names, Action<UnityEngine.Object[]> onLoad);

        void LoadScene(string sceneName, Action<string, BundleLoadStatus> onStatusChanged);

        void LoadScene(string sceneName, Action<string, BundleLoadStatus> onStatusChanged, Action<DiContainer> onPreBinding, Action<DiContainer> onPostBinding);

        void LoadSceneAdditive(string sceneName, Action<string, BundleLoadStatus> onStatusChanged);

        void LoadSceneAdditive(string sceneName, Action<string, BundleLoadStatus> onStatusChanged, Action<DiContainer> onPreBinding, Action<DiContainer> onPostBinding);

        void LoadMultiplesScenes(string[] sceneNames, Action<string, BundleLoadStatus> onStatusChanged);

        void LoadMultiplesScenes(string[] sceneNames, Action<string, BundleLoadStatus> onStatusChanged, Action<DiContainer> onPreBinding, Action<DiContainer> onPostBinding);

        void LoadMultiplesScenesAdditive(string[] sceneNames, Action<string, BundleLoadStatus> onStatusChanged);

        void LoadMultiplesScenesAdditive(string[] sceneNames, Action<string, BundleLoadStatus> onStatusChanged, Action<DiContainer> onPreBinding, Action<DiContainer> onPostBinding);

        /// <summary>
        /// This method reports only through a parameterless Action, with no BundleLoadStatus
        /// stages.
        /// </summary>
        void LoadSceneBundle(string sceneName, Action OnBundleLoaded);

        /// <summary>
        /// When loadSceneFrom is omitted, it defaults to LoadFromSource.Bundle.
        /// </summary>
        string[] GetLocalizatedScenes(string name, LoadFromSource loadSceneFrom = LoadFromSource.Bundle);

        void NotifyBundleLoad(string bundleName);

        void InitBundlesForScene();

        bool UnloadBundle(string bundleName, bool clean);

        void UnloadBundles();

        void UnloadSceneBundle(string sceneName);

        void TreatBundleVersion(string result);
    }
}
