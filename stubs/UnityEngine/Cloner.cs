// Part of the Unity engine stand-in (internal, not Unity API): Object.Instantiate. A GameObject (or a
// component's object) is copied with its whole hierarchy: names, tags, layers, active flags, local
// transforms, every component with its serialised fields (references into the copied hierarchy point
// at the copies); then Awake/OnEnable run on the copy's active components as one batch.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate branches on the kind of object. For a game object, CloneTree first builds every
    /// copy and fills the source-to-copy map, and only then are fields copied, so references
    /// anywhere in the hierarchy can be redirected to the copies. The Awake/OnEnable batch is
    /// bracketed by BeginDefer and EndDefer, the latter in finally so it closes even if copying
    /// throws.
    /// </summary>
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || !original.IsAlive)
                throw new ArgumentException("The Object you want to instantiate is null.");
            switch (original)
            {
                case GameObject go:
                    return CloneGameObject(go, parent, worldSpace, position, rotation, out _);
                case Component c:
                    CloneGameObject(c.gameObject, parent, worldSpace, position, rotation, out Dictionary<Object, Object> map);
                    return map[c];
                case ScriptableObject so:
                    ScriptableObject copy = ScriptableObject.CreateUninitialised(so.GetType());
                    Serializer.CopyFields(so, copy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance) { { so, copy } });
                    copy.name = so.name + "(Clone)";
                    Lifecycle.AwakeScriptableObject(copy);
                    return copy;
                default:
                    Object clone = original.ShallowClone();
                    clone.name = original.name + "(Clone)";
                    return clone;
            }
        }

        private static GameObject CloneGameObject(GameObject source, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation,
            out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            Lifecycle.BeginDefer();
            try
            {
                GameObject root = CloneTree(source, null, map, pairs);
                root.name = source.name + "(Clone)";
                foreach (KeyValuePair<Component, Component> p in pairs)
                    Serializer.CopyFields(p.Key, p.Value, map);
                Transform t = root.transform;
                if (parent != null) t.SetParent(parent, false);
                if (position.HasValue)
                {
                    t.position = position.Value;
                    t.rotation = rotation.Value;
                }
                else if (parent == null || worldSpace)
                {
                    t.position = source.transform.position;
                    t.rotation = source.transform.rotation;
                }
                foreach (KeyValuePair<Component, Component> p in pairs) Lifecycle.QueueOrActivate(p.Value);
                return root;
            }
            finally
            {
                Lifecycle.EndDefer();
            }
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map,
            List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(source.name);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            go.isStatic = source.isStatic;
            go.hideFlags = source.hideFlags;
            map[source] = go;
            Transform srcT = source.transform;
            Transform t = srcT.GetType() == typeof(Transform) ? go.transform : Lifecycle.ReplaceTransform(go, srcT.GetType());
            t.CopyLocal(srcT);
            map[srcT] = t;
            pairs.Add(new KeyValuePair<Component, Component>(srcT, t));
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            foreach (Component c in source.m_Components.ToArray())
            {
                if (c == (object)srcT || c.m_Destroyed) continue;
                Component copy = Lifecycle.CreateComponent(go, c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in srcT.m_Children.ToArray())
                if (!child.gameObject.m_Destroyed) CloneTree(child.gameObject, t, map, pairs);
            return go;
        }
    }
}
