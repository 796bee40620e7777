// Stand-in for Zenject 5's DiContainer, Unity-facing members: prefabs instantiated and injected
// before they wake, components added and injected, game objects injected (children first); the
// default parent of the game objects the container creates.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    public partial class DiContainer
    {
        /// <summary>Where the game objects this container creates (prefab copies without a parent given,
        /// new game objects of its bindings) are placed: under this transform, or at the scene's root if
        /// null. Not taken from the parent container; the project context sets its own transform.</summary>
        public Transform DefaultParent { get; set; }

        private Transform _sceneContextTransform;

        /// <summary>The scene context of this container or of the one it descends from: a game object it
        /// creates without a parent goes to the root of that context's scene (not the active scene), as in
        /// Zenject.</summary>
        internal Transform SceneContextTransform
        {
            get { return _sceneContextTransform ?? (_parent != null ? _parent.SceneContextTransform : null); }
            set { _sceneContextTransform = value; }
        }

        private void PlaceAtSceneRoot(GameObject gameObject)
        {
            if (SceneContextTransform != null)
            {
                gameObject.transform.SetParent(SceneContextTransform, false);
                gameObject.transform.SetParent(null, false);
            }
        }

        partial void CheckNotComponent(Type type)
        {
            if (typeof(Component).IsAssignableFrom(type))
            {
                throw new ZenjectException("'" + type + "' is a component: use InstantiateComponent or a FromComponent/FromPrefab binding.");
            }
        }

        /// <summary>Copies the prefab, injects every MonoBehaviour of the copy, then lets it wake as the prefab would.</summary>
        public GameObject InstantiatePrefab(Object prefab)
        {
            return InstantiatePrefab(prefab, null);
        }

        public GameObject InstantiatePrefab(Object prefab, Transform parentTransform)
        {
            return InstantiatePrefab(prefab, parentTransform, null);
        }

        /// <summary>onCopied sees the copy before it is injected (a singleton made from it is known by then,
        /// so members injected into the copy may refer back to it, as in Zenject).</summary>
        internal GameObject InstantiatePrefab(Object prefab, Transform parentTransform, Action<GameObject> onCopied)
        {
            GameObject source = prefab as GameObject;
            if (source == null && prefab is Component)
            {
                source = ((Component)prefab).gameObject;
            }
            if (source == null)
            {
                throw new ZenjectException("InstantiatePrefab was given no prefab.");
            }
            // Copied inactive, so [Inject] members are filled before Awake, as in the player.
            bool wasActive = source.activeSelf;
            source.SetActive(false);
            GameObject copy;
            try
            {
                parentTransform = parentTransform ?? DefaultParent;
                copy = parentTransform == null ? Object.Instantiate(source) : Object.Instantiate(source, parentTransform);
            }
            finally
            {
                source.SetActive(wasActive);
            }
            if (parentTransform == null)
            {
                PlaceAtSceneRoot(copy);
            }
            onCopied?.Invoke(copy);
            InjectGameObject(copy);
            copy.SetActive(wasActive);
            return copy;
        }

        /// <summary>Loads the prefab with Resources.Load and instantiates it as InstantiatePrefab does.</summary>
        public GameObject InstantiatePrefabResource(string resourcePath)
        {
            return InstantiatePrefab(LoadPrefab(resourcePath));
        }

        public GameObject InstantiatePrefabResource(string resourcePath, Transform parentTransform)
        {
            return InstantiatePrefab(LoadPrefab(resourcePath), parentTransform);
        }

        internal static GameObject LoadPrefab(string resourcePath)
        {
            GameObject prefab = Resources.Load<GameObject>(resourcePath);
            if (prefab == null)
            {
                throw new ZenjectException("Could not find prefab at resource location '" + resourcePath + "'.");
            }
            return prefab;
        }

        /// <summary>A new game object of that name under the default parent.</summary>
        internal GameObject CreateEmptyGameObject(string name)
        {
            var gameObject = new GameObject(name);
            if (DefaultParent != null)
            {
                gameObject.transform.SetParent(DefaultParent, false);
            }
            else
            {
                PlaceAtSceneRoot(gameObject);
            }
            return gameObject;
        }

        /// <summary>Adds the component to the game object and injects it.</summary>
        public T InstantiateComponent<T>(GameObject gameObject) where T : Component
        {
            return (T)InstantiateComponent(typeof(T), gameObject);
        }

        public Component InstantiateComponent(Type componentType, GameObject gameObject)
        {
            return InstantiateComponent(componentType, gameObject, null);
        }

        internal Component InstantiateComponent(Type componentType, GameObject gameObject, Action<object> onCreated)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType))
            {
                throw new ZenjectException("InstantiateComponent was given '" + componentType + "', which is not a component type.");
            }
            Component component = gameObject.AddComponent(componentType);
            onCreated?.Invoke(component);
            Inject(component);
            return component;
        }

        /// <summary>Injects every MonoBehaviour on the game object and its children (inactive ones too), children first.</summary>
        public void InjectGameObject(GameObject gameObject)
        {
            InjectGameObject(gameObject, true);
        }

        public void InjectGameObject(GameObject gameObject, bool recursive)
        {
            foreach (MonoBehaviour behaviour in InjectableBehaviours(gameObject, recursive))
            {
                Inject(behaviour);
            }
        }

        internal static List<MonoBehaviour> InjectableBehaviours(GameObject gameObject, bool recursive)
        {
            var result = new List<MonoBehaviour>();
            CollectBehaviours(gameObject.transform, recursive, result);
            return result;
        }

        static void CollectBehaviours(Transform transform, bool recursive, List<MonoBehaviour> result)
        {
            if (recursive)
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    CollectBehaviours(transform.GetChild(i), true, result);
                }
            }
            foreach (MonoBehaviour behaviour in transform.GetComponents<MonoBehaviour>())
            {
                if (behaviour != null)
                {
                    result.Add(behaviour);
                }
            }
        }
    }
}
