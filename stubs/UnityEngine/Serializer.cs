// Part of the Unity engine stand-in (internal, not Unity API): Unity's serialisation rules as the
// callers see them. Serialised fields: instance, not readonly, not [NonSerialized], public or
// [SerializeField] (built-in UnityEngine stand-in components: all of their own fields), of a
// serialisable type: primitives, enums, strings, Object references, the engine's value types,
// [Serializable] classes/structs (not framework types), and arrays / List<T> of those.
// InitialiseDefaults creates null serialisable class fields and empty arrays/lists (AddComponent,
// CreateInstance); CopyFields deep-copies for Instantiate, remapping references inside the copy.
#pragma warning disable SYSLIB0050 // the serialisation flags are what the engine reads
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serializer
    {
        private const int MaxDepth = 10;
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Assembly s_Engine = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> s_Serialisable = new Dictionary<Type, bool>();

        private static bool IsEngineBase(Type t) =>
            t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) ||
            t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform);

        /// <summary>A built-in stand-in type of the engine (its data is kept whatever its visibility).</summary>
        internal static bool IsEngineType(Type t) =>
            t.Assembly == s_Engine && t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);

        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out FieldInfo[] cached)) return cached;
                var list = new List<FieldInfo>();
                var chain = new List<Type>();
                for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType) chain.Add(t);
                chain.Reverse();
                foreach (Type t in chain)
                {
                    bool engine = IsEngineType(t);
                    foreach (FieldInfo f in t.GetFields(Declared))
                    {
                        if (f.IsInitOnly || f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                        if (!f.IsPublic && !engine && !f.IsDefined(typeof(SerializeField), false)) continue;
                        if (!IsSerialisable(f.FieldType)) continue;
                        list.Add(f);
                    }
                }
                return s_Fields[type] = list.ToArray();
            }
        }

        internal static bool IsSerialisable(Type t)
        {
            lock (s_Serialisable)
            {
                if (s_Serialisable.TryGetValue(t, out bool known)) return known;
                s_Serialisable[t] = false; // guards against recursion through element types
                bool result;
                if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) result = true;
                else if (t.IsArray) result = t.GetArrayRank() == 1 && IsElement(t.GetElementType());
                else if (IsList(t)) result = IsElement(t.GetGenericArguments()[0]);
                else if (t.IsPointer || t.IsByRef || IsFramework(t) || typeof(Delegate).IsAssignableFrom(t)) result = false;
                else if (t.IsValueType) result = IsEngineType(t) || HasSerializable(t);
                else result = t.IsClass && !t.IsAbstract && HasSerializable(t);
                return s_Serialisable[t] = result;
            }
        }

        private static bool HasSerializable(Type t) => (t.Attributes & TypeAttributes.Serializable) != 0;

        private static bool IsElement(Type e) => !e.IsArray && !IsList(e) && IsSerialisable(e);
        private static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        private static bool IsFramework(Type t) => t.Assembly == typeof(object).Assembly || (t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal));

        /// <summary>A [Serializable] class the serialiser creates by value (not string, not an engine Object).</summary>
        private static bool IsValueClass(Type t) =>
            t.IsClass && t != typeof(string) && !t.IsArray && !IsList(t) && !typeof(Object).IsAssignableFrom(t) && IsSerialisable(t);

        private static bool IsCustomStruct(Type t) => t.IsValueType && !t.IsPrimitive && !t.IsEnum && !IsEngineType(t) && IsSerialisable(t);

        internal static object New(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        #region Defaults
        /// <summary>Null serialisable class fields become new instances, null arrays/lists empty ones (recursively).</summary>
        internal static void InitialiseDefaults(object target) => InitFields(target, 0);

        private static void InitFields(object obj, int depth)
        {
            if (depth > MaxDepth) return;
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                Type ft = f.FieldType;
                object v = f.GetValue(obj);
                if (v == null)
                {
                    if (ft.IsArray) f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (IsList(ft)) f.SetValue(obj, Activator.CreateInstance(ft));
                    else if (IsValueClass(ft) && depth < MaxDepth)
                    {
                        v = New(ft);
                        InitFields(v, depth + 1);
                        f.SetValue(obj, v);
                    }
                }
                else if (IsValueClass(v.GetType()))
                {
                    InitFields(v, depth + 1);
                }
                else if (IsCustomStruct(ft))
                {
                    InitFields(v, depth + 1);
                    f.SetValue(obj, v);
                }
            }
        }
        #endregion

        #region Copy
        /// <summary>Copies the serialised fields of source into target (same type), deep, remapping Object references found in map.</summary>
        internal static void CopyFields(object source, object target, IDictionary<Object, Object> map) => CopyFields(source, target, map, 0);

        private static void CopyFields(object source, object target, IDictionary<Object, Object> map, int depth)
        {
            if (source is ISerializationCallbackReceiver before) CallSafe(before.OnBeforeSerialize);
            foreach (FieldInfo f in SerializedFields(source.GetType()))
                f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map, depth));
            if (target is ISerializationCallbackReceiver after) CallSafe(after.OnAfterDeserialize);
        }

        private static void CallSafe(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        private static object CopyValue(object v, Type declared, IDictionary<Object, Object> map, int depth)
        {
            if (v == null)
            {
                if (declared.IsArray) return Array.CreateInstance(declared.GetElementType(), 0);
                if (IsList(declared)) return Activator.CreateInstance(declared);
                if (IsValueClass(declared) && depth < MaxDepth)
                {
                    object fresh = New(declared);
                    InitFields(fresh, depth + 1);
                    return fresh;
                }
                return null;
            }
            if (v is Object o) return map != null && map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (t.IsValueType)
            {
                if (!IsCustomStruct(t)) return v;
                object copy = New(t);
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            if (t.IsArray)
            {
                var src = (Array)v;
                Type et = t.GetElementType();
                Array dst = Array.CreateInstance(et, src.Length);
                for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), et, map, depth + 1), i);
                return dst;
            }
            if (IsList(t))
            {
                Type et = t.GetGenericArguments()[0];
                var dst = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) dst.Add(CopyValue(item, et, map, depth + 1));
                return dst;
            }
            // The copy is made as the value's own runtime type, so a subclass instance in a field
            // declared as its base class stays a subclass. Unity's serialiser, without
            // SerializeReference, writes such a field by its declared type and gives back the base
            // type.
            if (IsValueClass(t) && depth < MaxDepth)
            {
                object copy = New(t);
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return null;
        }
        #endregion
    }
}
