/*
 * Shows a debug window with two text fields, one for a prefab name and one for a bundle file path,
 * and three buttons. "Bundle Service" asks the injected bundle service for the typed name with
 * "prefab" added through AddExtension. "Embedded Bundle" reads the bundle file through WWW, loads
 * that same asset name from it, and then unloads the bundle. Both paths end in OnLoad, which
 * starts a coroutine that removes the previous instance, waits one frame and then places the new
 * object in front of a scene camera. Only the latest instance is tracked, so "Delete Last" removes
 * at most one object.
 */
using System.Collections;
using FENVENIA.PerformanceDebugger.Helpers;
using TellaDor;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class BundleWindow: BaseWindow
    {
        /// <summary>
        /// Zenject fills this field; LoadFromBundleService calls it directly, so injection must
        /// have happened before that button is used.
        /// </summary>
        [Inject] private IBundleService bundleService;

        /// <summary>
        /// Holds only the most recent instance; InstantiateGO overwrites it after DeleteLast has
        /// destroyed the old one.
        /// </summary>
        private GameObject instancedObject;
        private Vector2 windowSize = new Vector2(300, 250);

        private string goToInstantiate = "Name of Go To Instantiate (No Extension)";
        private string bundlePath = "Path to the Bundle";
       
        protected override Vector2 WindowSize()
        {
            return windowSize;
        }

        protected override void PrintWindow()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Name: ");
            goToInstantiate = GUILayout.TextArea(goToInstantiate);
            GUILayout.EndHorizontal();
            
            GUILayout.BeginHorizontal();
            GUILayout.Label("Bundle: ");
            bundlePath = GUILayout.TextArea(bundlePath);
            GUILayout.EndHorizontal();

            if (GUILayout.Button("Bundle Service"))
            {
                LoadFromBundleService();
            }

            if (GUILayout.Button("Embedded Bundle"))
            {
                StartCoroutine(LoadFromEmbeddedBundle());
            }

            if (GUILayout.Button("Delete Last"))
            {
                DeleteLast();
            }
        }

        private void LoadFromBundleService()
        {
            bundleService.LoadAsset(goToInstantiate.AddExtension("prefab"), OnLoad);
        }

        private IEnumerator LoadFromEmbeddedBundle()
        {
            using (var www = new WWW("file://" + bundlePath))
            {
                yield return www;

                if (www.error != null)
                {
                    Debug.LogWarning("Error Loading Embedded Bundle: " + www.error);
                    yield break;
                }

                var obj = www.assetBundle.LoadAsset(goToInstantiate.AddExtension("prefab"));
                // Unload(false) releases the bundle but keeps the already loaded obj alive, so
                // OnLoad can still instantiate it.
                www.assetBundle.Unload(false);
                OnLoad(obj);
            }
        }

        private void OnLoad(Object obj)
        {
            StartCoroutine(InstantiateGO(obj));
        }

        private IEnumerator InstantiateGO(Object obj)
        {
            DeleteLast();
            // The old instance is destroyed at once, and the new one is created only on the next
            // frame.
            yield return null;

            // The object named "Camera_1" is preferred, and "Camera_0" is looked up only when no
            // "Camera_1" is found.
            var camera = GameObject.Find("Camera_1");
            if (camera.IsNull())
            {
                camera = GameObject.Find("Camera_0");
            }
            
            // For example, a camera at the origin facing +Z puts the object at (0, 0, 10) with no
            // rotation; the "as" cast leaves the field null when obj is not a GameObject.
            instancedObject = Instantiate(obj, camera.transform.position + camera.transform.forward * 10, Quaternion.identity) as GameObject;
        }

        private void DeleteLast()
        {
            if (instancedObject.IsNotNull())
            {
                DestroyImmediate(instancedObject);
            }
        }
    }
}
