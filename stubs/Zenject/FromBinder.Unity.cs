// Stand-in for Zenject 5's Unity-facing creation methods of the binders: FromPrefab,
// FromPrefabResource, FromComponent*/FromNewComponent*.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    public partial class FromBinder
    {
        /// <summary>Instantiates (and injects) the prefab and takes the concrete type from the copy; a singleton is
        /// known before the copy is injected, so the copy's members may depend back on it.</summary>
        public ScopeBinder FromPrefab(Object prefab)
        {
            Info.SetCreator("prefab", prefab, (c, type, ctx, onCreated) =>
                FindIn(c.InstantiatePrefab(prefab, null, copy => onCreated?.Invoke(FindIn(copy, type))), type));
            return this;
        }

        public ScopeBinder FromComponentInNewPrefab(Object prefab)
        {
            return FromPrefab(prefab);
        }

        /// <summary>As FromPrefab, with the prefab loaded by Resources.Load when the instance is made.</summary>
        public ScopeBinder FromPrefabResource(string resourcePath)
        {
            Info.SetCreator("prefabResource", resourcePath,
                (c, type, ctx, onCreated) => FindIn(c.InstantiatePrefab(DiContainer.LoadPrefab(resourcePath), null, copy => onCreated?.Invoke(FindIn(copy, type))), type));
            return this;
        }

        public ScopeBinder FromComponentInNewPrefabResource(string resourcePath)
        {
            return FromPrefabResource(resourcePath);
        }

        /// <summary>The component already on the game object.</summary>
        public ScopeBinder FromComponentOn(GameObject gameObject)
        {
            Info.SetCreator("componentOn", gameObject, (c, type, ctx, onCreated) =>
            {
                Component component = gameObject.GetComponent(type);
                if (component == null)
                {
                    throw new ZenjectException("No component '" + type + "' on game object '" + gameObject.name + "'.");
                }
                return component;
            });
            return this;
        }

        /// <summary>A new component added to the game object and injected.</summary>
        public ScopeBinder FromNewComponentOn(GameObject gameObject)
        {
            Info.SetCreator("newComponentOn", gameObject, (c, type, ctx, onCreated) => c.InstantiateComponent(type, gameObject));
            return this;
        }

        /// <summary>A new component on a new game object named after the type, under the binding
        /// container's default parent.</summary>
        public ScopeBinder FromNewComponentOnNewGameObject()
        {
            Info.SetCreator("newComponentOnNewGameObject", null,
                (c, type, ctx, onCreated) => c.InstantiateComponent(type, c.CreateEmptyGameObject(type.Name), onCreated));
            return this;
        }

        static object FindIn(GameObject gameObject, Type type)
        {
            if (type == typeof(GameObject))
            {
                return gameObject;
            }
            Component component = gameObject.GetComponentInChildren(type, true);
            if (component == null)
            {
                throw new ZenjectException("The prefab '" + gameObject.name + "' has no component '" + type + "'.");
            }
            return component;
        }
    }
}
