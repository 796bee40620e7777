// Part of the Unity engine stand-in (internal, not Unity API): component creation and the lifecycle in
// Unity's order. Awake then OnEnable when a component is on an object active in the hierarchy (at
// AddComponent, activation, or - while a scene is built or a prefab instantiated - after the whole
// batch exists, sorted by [DefaultExecutionOrder]); OnDisable on disable/deactivation; Start once
// before the first update; OnDestroy when destroyed (Destroy takes effect at the end of the frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Tracks components as a static registry. CreateComponent and AddComponent attach components.
    /// Scripts are listed and later sorted by ScriptInfo order, then by creation sequence, and the
    /// sorted snapshot is rebuilt only after a change. Activate sends Awake once, then OnEnable, to
    /// components whose object is active in the hierarchy. Between BeginDefer and EndDefer,
    /// components are collected and activated afterwards in that sorted order. The frame phases
    /// (RunStarts, RunUpdate, RunApplicationQuit) walk the snapshot. ScheduleDestroy queues
    /// objects, and ProcessDestroys later deactivates them, sends OnDestroy, then marks them
    /// destroyed and stops their coroutines and invokes. Reset clears the queues and registry but
    /// not the sequence counter.
    /// </summary>
    internal static class Lifecycle
    {
        private static int s_NextSeq;
        private static readonly List<Component> s_Scripts = new List<Component>();
        private static bool s_ScriptsDirty;
        private static Component[] s_Snapshot = new Component[0];
        private static int s_DeferDepth;
        private static readonly List<Component> s_Deferred = new List<Component>();
        private static readonly List<Object> s_PendingDestroy = new List<Object>();
        private static readonly List<KeyValuePair<Object, double>> s_DelayedDestroy = new List<KeyValuePair<Object, double>>();

        internal static void Reset()
        {
            s_Scripts.Clear();
            s_Snapshot = new Component[0];
            s_ScriptsDirty = false;
            s_DeferDepth = 0;
            s_Deferred.Clear();
            s_PendingDestroy.Clear();
            s_DelayedDestroy.Clear();
        }

        /// <summary>Calls a script method; an exception is logged (as Unity does) and the loop goes on.</summary>
        internal static object Call(MethodInfo method, object target, object[] args = null)
        {
            if (method == null) return null;
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target as Object);
                return null;
            }
        }

        #region Creation
        /// <summary>Creates and attaches a component, no messages sent.</summary>
        internal static Component CreateComponent(GameObject go, Type type)
        {
            GameObject previous = GameObject.s_PendingOwner;
            GameObject.s_PendingOwner = go;
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            finally
            {
                GameObject.s_PendingOwner = previous;
            }
            c.m_GameObject = go;
            c.m_Seq = ++s_NextSeq;
            go.m_Components.Add(c);
            if (ScriptInfo.Get(type).IsScript)
            {
                s_Scripts.Add(c);
                s_ScriptsDirty = true;
            }
            return c;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go == null) throw new NullReferenceException("AddComponent on a destroyed GameObject");
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + (type == null ? "null" : type.FullName));
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
                return type.IsInstanceOfType(go.m_Transform) ? go.m_Transform : ReplaceTransform(go, type);
            if (Attribute.IsDefined(type, typeof(DisallowMultipleComponent), true) && go.GetComponent(type) != null)
            {
                Debug.LogWarning("Can't add component '" + type.Name + "' to " + go.name + " because such a component is already added to the game object!");
                return null;
            }
            foreach (RequireComponent req in (RequireComponent[])Attribute.GetCustomAttributes(type, typeof(RequireComponent), true))
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (needed != null && !needed.IsAbstract && go.GetComponent(needed) == null) AddComponent(go, needed);
            Component c = CreateComponent(go, type);
            Serializer.InitialiseDefaults(c);
            QueueOrActivate(c);
            return c;
        }

        /// <summary>Swaps the object's Transform for a derived kind (e.g. a RectTransform), keeping place and children.</summary>
        internal static Transform ReplaceTransform(GameObject go, Type type)
        {
            Transform old = go.m_Transform;
            var t = (Transform)CreateComponent(go, type);
            go.m_Components.Remove(t);
            t.TakeOver(old);
            go.m_Components[0] = t;
            go.m_Transform = t;
            old.m_Destroyed = true;
            return t;
        }

        /// <summary>Awake/OnEnable now, or after the current batch (scene build, instantiation).</summary>
        internal static void QueueOrActivate(Component c)
        {
            if (!c.m_GameObject.activeInHierarchy) return;
            if (s_DeferDepth > 0) s_Deferred.Add(c);
            else Activate(c);
        }

        internal static void BeginDefer() => s_DeferDepth++;

        internal static void EndDefer()
        {
            if (--s_DeferDepth > 0) return;
            s_DeferDepth = 0;
            Component[] batch = s_Deferred.Distinct().OrderBy(c => ScriptInfo.Get(c.GetType()).Order).ThenBy(c => c.m_Seq).ToArray();
            s_Deferred.Clear();
            foreach (Component c in batch) Activate(c);
        }
        #endregion

        #region Activation
        internal static void Activate(Component c)
        {
            if (!c.IsAlive || !c.m_GameObject.activeInHierarchy) return;
            ScriptInfo info = ScriptInfo.Get(c.GetType());
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                Call(info.Awake, c);
                if (!c.IsAlive || !c.m_GameObject.activeInHierarchy) return;
            }
            if (c.IsEnabledFlag && !c.m_Live)
            {
                c.m_Live = true;
                Call(info.OnEnable, c);
            }
        }

        internal static void Deactivate(Component c, bool stopCoroutines)
        {
            if (c.m_Live)
            {
                c.m_Live = false;
                Call(ScriptInfo.Get(c.GetType()).OnDisable, c);
            }
            if (stopCoroutines && c is MonoBehaviour mb) CoroutineScheduler.StopAll(mb);
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (!b.IsAlive || !b.m_Awoken || !b.m_GameObject.activeInHierarchy) return;
            if (b.m_Enabled && !b.m_Live)
            {
                b.m_Live = true;
                Call(ScriptInfo.Get(b.GetType()).OnEnable, b);
            }
            else if (!b.m_Enabled && b.m_Live)
            {
                b.m_Live = false;
                Call(ScriptInfo.Get(b.GetType()).OnDisable, b);
            }
        }

        /// <summary>The object's active-in-hierarchy state flipped: wake/enable or disable its subtree.</summary>
        internal static void OnHierarchyActiveChanged(GameObject go, bool nowActive)
        {
            var comps = new List<Component>();
            CollectActiveSubtree(go, comps, true);
            if (nowActive)
            {
                if (s_DeferDepth > 0) s_Deferred.AddRange(comps);
                else foreach (Component c in comps) Activate(c);
            }
            else
            {
                foreach (Component c in comps) Deactivate(c, true);
            }
        }

        private static void CollectActiveSubtree(GameObject go, List<Component> comps, bool isRoot)
        {
            if (!isRoot && !go.m_ActiveSelf) return;
            comps.AddRange(go.m_Components);
            foreach (Transform child in go.m_Transform.m_Children) CollectActiveSubtree(child.gameObject, comps, false);
        }

        internal static void AwakeScriptableObject(ScriptableObject so)
        {
            ScriptInfo info = ScriptInfo.Get(so.GetType());
            so.m_Awoken = true;
            Call(info.Awake, so);
            if (so.m_Destroyed) return;
            so.m_Live = true;
            Call(info.OnEnable, so);
        }
        #endregion

        #region Frame phases
        internal static Component[] Scripts()
        {
            if (s_ScriptsDirty)
            {
                s_Scripts.RemoveAll(c => c.m_Destroyed || c.m_GameObject == null);
                Component[] sorted = s_Scripts.OrderBy(c => ScriptInfo.Get(c.GetType()).Order).ThenBy(c => c.m_Seq).ToArray();
                s_Scripts.Clear();
                s_Scripts.AddRange(sorted);
                s_Snapshot = sorted;
                s_ScriptsDirty = false;
            }
            return s_Snapshot;
        }

        /// <summary>Start for every enabled script that has not started yet (a coroutine if it returns IEnumerator).</summary>
        internal static void RunStarts()
        {
            foreach (Component c in Scripts())
            {
                if (!c.m_Live || c.m_Started || !c.IsAlive) continue;
                c.m_Started = true;
                object result = Call(ScriptInfo.Get(c.GetType()).Start, c);
                if (result is IEnumerator routine && c is MonoBehaviour mb && mb.IsAlive && mb.m_GameObject.activeInHierarchy)
                    CoroutineScheduler.Start(mb, routine, "Start");
            }
        }

        internal static void RunUpdate(Func<ScriptInfo, MethodInfo> select)
        {
            foreach (Component c in Scripts())
            {
                if (!c.m_Live || !c.m_Started || !c.IsAlive) continue;
                MethodInfo m = select(ScriptInfo.Get(c.GetType()));
                if (m != null) Call(m, c);
            }
        }

        internal static void RunApplicationQuit()
        {
            foreach (Component c in Scripts())
                if (c.IsAlive && c.m_Awoken) Call(ScriptInfo.Get(c.GetType()).OnApplicationQuit, c);
        }
        #endregion

        #region Destruction
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if ((object)obj == null || obj.m_Destroyed) return;
            if (delay > 0f) s_DelayedDestroy.Add(new KeyValuePair<Object, double>(obj, Time.Now + delay));
            else if (!obj.m_DestroyPending)
            {
                obj.m_DestroyPending = true;
                s_PendingDestroy.Add(obj);
            }
        }

        /// <summary>End of frame: objects whose Destroy was called (or whose delay ran out) are destroyed.</summary>
        internal static void ProcessDestroys()
        {
            for (int i = 0; i < s_DelayedDestroy.Count; i++)
            {
                if (s_DelayedDestroy[i].Value > Time.Now) continue;
                ScheduleDestroy(s_DelayedDestroy[i].Key, 0f);
                s_DelayedDestroy.RemoveAt(i--);
            }
            for (int pass = 0; pass < 100 && s_PendingDestroy.Count > 0; pass++)
            {
                Object[] batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            Object.CompactRegistry();
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed || obj.m_BeingDestroyed) return;
            obj.m_BeingDestroyed = true;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Component c:
                    if (c is Transform && c.m_GameObject != null && c.m_GameObject.m_Transform == c)
                    {
                        obj.m_BeingDestroyed = false;
                        Debug.LogError("Can't destroy Transform component of '" + c.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                        return;
                    }
                    DestroyComponent(c);
                    break;
                case ScriptableObject so:
                    ScriptInfo info = ScriptInfo.Get(so.GetType());
                    if (so.m_Live)
                    {
                        so.m_Live = false;
                        Call(info.OnDisable, so);
                    }
                    if (so.m_Awoken) Call(info.OnDestroy, so);
                    so.m_Destroyed = true;
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            var objects = new List<GameObject>();
            CollectSubtree(go, objects);
            var comps = new List<Component>();
            foreach (GameObject g in objects)
            {
                g.m_BeingDestroyed = true;
                comps.AddRange(g.m_Components);
            }
            foreach (Component c in comps) Deactivate(c, true);
            foreach (Component c in comps)
                if (c.m_Awoken && !c.m_Destroyed) Call(ScriptInfo.Get(c.GetType()).OnDestroy, c);
            foreach (Component c in comps) Finish(c);
            foreach (GameObject g in objects) g.m_Destroyed = true;
            Transform t = go.m_Transform;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
        }

        private static void CollectSubtree(GameObject go, List<GameObject> result)
        {
            result.Add(go);
            foreach (Transform child in go.m_Transform.m_Children) CollectSubtree(child.gameObject, result);
        }

        private static void DestroyComponent(Component c)
        {
            if (c.m_GameObject == null)
            {
                c.m_Destroyed = true;
                return;
            }
            Deactivate(c, true);
            if (c.m_Awoken) Call(ScriptInfo.Get(c.GetType()).OnDestroy, c);
            c.m_GameObject.m_Components.Remove(c);
            Finish(c);
        }

        private static void Finish(Component c)
        {
            c.m_Live = false;
            c.m_Destroyed = true;
            s_ScriptsDirty = true;
            if (c is MonoBehaviour mb)
            {
                CoroutineScheduler.StopAll(mb);
                Invoker.Cancel(mb, null);
            }
        }

        /// <summary>Destroys every object (with OnDisable/OnDestroy), for UnityPlayer.Reset.</summary>
        internal static void DestroyEverything()
        {
            foreach (Object o in Object.s_All.ToArray())
                if (o is GameObject go && !go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyNow(go);
            foreach (Object o in Object.s_All.ToArray())
                if (!o.m_Destroyed) DestroyNow(o);
        }
        #endregion
    }
}
