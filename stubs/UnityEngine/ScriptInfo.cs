// Part of the Unity engine stand-in (internal, not Unity API): per-type lookup of script messages
// (Awake, OnEnable, Start, Update, ... found by name on any visibility, inherited ones too), the
// script's execution order, and type lookup by name across the loaded assemblies.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Loader;

namespace UnityEngine
{
    internal sealed class ScriptInfo
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, ScriptInfo> s_Cache = new Dictionary<Type, ScriptInfo>();

        internal MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit, OnGUI;
        internal int Order;
        /// <summary>Takes part in the frame loop (Start, the updates, OnGUI or OnApplicationQuit).</summary>
        internal bool IsScript;

        internal static ScriptInfo Get(Type type)
        {
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue(type, out ScriptInfo info)) return info;
                info = new ScriptInfo
                {
                    Awake = Find(type, "Awake"),
                    OnEnable = Find(type, "OnEnable"),
                    Start = Find(type, "Start"),
                    Update = Find(type, "Update"),
                    FixedUpdate = Find(type, "FixedUpdate"),
                    LateUpdate = Find(type, "LateUpdate"),
                    OnDisable = Find(type, "OnDisable"),
                    OnDestroy = Find(type, "OnDestroy"),
                    OnApplicationQuit = Find(type, "OnApplicationQuit"),
                    OnGUI = Find(type, "OnGUI"),
                };
                info.IsScript = info.Start != null || info.Update != null || info.FixedUpdate != null || info.LateUpdate != null || info.OnApplicationQuit != null || info.OnGUI != null;
                var order = (DefaultExecutionOrder)Attribute.GetCustomAttribute(type, typeof(DefaultExecutionOrder), true);
                info.Order = order?.order ?? 0;
                s_Cache[type] = info;
                return info;
            }
        }

        private static bool IsEngineBase(Type t) =>
            t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) ||
            t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);

        /// <summary>The most derived parameterless instance method of that name declared below the engine's base classes.</summary>
        private static MethodInfo Find(Type type, string name)
        {
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, Declared, null, Type.EmptyTypes, null);
                if (m != null) return m;
            }
            return null;
        }

        /// <summary>Method for SendMessage / Invoke / StartCoroutine(string): no parameter, or one that accepts the value.</summary>
        internal static MethodInfo FindMessage(Type type, string name, object value)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                MethodInfo oneParam = null;
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && value == null) return m;
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                        oneParam = m;
                }
                if (oneParam != null) return oneParam;
                if (value != null)
                {
                    MethodInfo none = t.GetMethod(name, Declared, null, Type.EmptyTypes, null);
                    if (none != null) return none;
                }
            }
            return null;
        }
    }

    /// <summary>Finds types by full or short name in the loaded assemblies (prefab definitions, CreateInstance(string)).</summary>
    internal static class TypeResolver
    {
        private static readonly Dictionary<string, Type> s_Cache = new Dictionary<string, Type>();

        internal static Type Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue(name, out Type cached)) return cached;
                Type found = null;
                // Those of the stand-in's own load context (a program loaded again in a context of its
                // own finds its own types), then the shared ones.
                AssemblyLoadContext own = AssemblyLoadContext.GetLoadContext(typeof(TypeResolver).Assembly);
                var assemblies = new List<Assembly>(own.Assemblies);
                if (own != AssemblyLoadContext.Default)
                    foreach (Assembly shared in AssemblyLoadContext.Default.Assemblies)
                        if (!assemblies.Exists(a => a.GetName().Name == shared.GetName().Name)) assemblies.Add(shared);
                // The project's and the stand-ins' assemblies before the framework's.
                assemblies.Sort((a, b) => IsFramework(a).CompareTo(IsFramework(b)));
                foreach (Assembly a in assemblies)
                {
                    found = a.GetType(name, false);
                    if (found != null) break;
                }
                if (found == null)
                {
                    foreach (Assembly a in assemblies)
                    {
                        Type[] types;
                        try { types = a.GetTypes(); }
                        catch (ReflectionTypeLoadException e) { types = e.Types; }
                        foreach (Type t in types)
                            if (t != null && t.Name == name) { found = t; break; }
                        if (found != null) break;
                    }
                }
                if (found != null) s_Cache[name] = found;
                return found;
            }
        }

        private static bool IsFramework(Assembly a)
        {
            string n = a.GetName().Name;
            return n.StartsWith("System", StringComparison.Ordinal) || n.StartsWith("Microsoft", StringComparison.Ordinal) ||
                   n == "mscorlib" || n == "netstandard";
        }
    }
}
