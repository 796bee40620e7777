// Stand-in for Unity's UnityEngine.Object: base of everything the engine owns. Carries the name and
// instance id, compares equal to null once destroyed (or when a component was never attached), and
// offers Destroy / Instantiate / DontDestroyOnLoad / FindObject(s)OfType over the live objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public class Object
    {
        private static int s_NextInstanceID;
        /// <summary>Every object created and not yet destroyed (destroyed ones are dropped lazily), in creation order.</summary>
        internal static readonly List<Object> s_All = new List<Object>();

        private int m_InstanceID;
        private string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_DestroyPending;
        internal bool m_BeingDestroyed;

        public Object()
        {
            m_InstanceID = ++s_NextInstanceID;
            s_All.Add(this);
        }

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => m_Name;
        internal virtual void SetName(string value) => m_Name = value;

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() => m_InstanceID;

        /// <summary>True while the object exists for the engine: not destroyed (components: also attached).</summary>
        internal virtual bool IsAlive => !m_Destroyed;

        internal void AssignNewIdentity()
        {
            m_InstanceID = ++s_NextInstanceID;
            m_Destroyed = false;
            m_DestroyPending = false;
            m_BeingDestroyed = false;
            s_All.Add(this);
        }

        /// <summary>A shallow copy with its own identity (Instantiate of plain assets).</summary>
        internal Object ShallowClone()
        {
            var copy = (Object)MemberwiseClone();
            copy.AssignNewIdentity();
            return copy;
        }

        internal static void ResetRegistry()
        {
            s_All.Clear();
        }

        internal static void CompactRegistry()
        {
            s_All.RemoveAll(o => o.m_Destroyed);
        }

        #region Equality (destroyed objects equal null)
        private static bool CompareBaseObjects(Object a, Object b)
        {
            bool aNull = (object)a == null;
            bool bNull = (object)b == null;
            if (aNull && bNull) return true;
            if (bNull) return !a.IsAlive;
            if (aNull) return !b.IsAlive;
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object x, Object y) => CompareBaseObjects(x, y);
        public static bool operator !=(Object x, Object y) => !CompareBaseObjects(x, y);
        public static implicit operator bool(Object exists) => !CompareBaseObjects(exists, null);

        public override bool Equals(object other)
        {
            if (other == null) return CompareBaseObjects(this, null);
            return other is Object o && CompareBaseObjects(this, o);
        }

        public override int GetHashCode() => m_InstanceID;

        public override string ToString() => (IsAlive ? name : "null") + " (" + GetType().FullName + ")";
        #endregion

        #region Destruction
        public static void Destroy(Object obj) => Lifecycle.ScheduleDestroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Lifecycle.ScheduleDestroy(obj, t);
        public static void DestroyImmediate(Object obj) => Lifecycle.DestroyNow(obj);
        /// <summary>
        /// The allowDestroyingAssets argument is ignored and both overloads destroy at once. Unity
        /// refuses to destroy an asset through DestroyImmediate unless this argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Lifecycle.DestroyNow(obj);
        public static void DestroyObject(Object obj) => Destroy(obj);
        public static void DestroyObject(Object obj, float t) => Destroy(obj, t);

        /// <summary>
        /// For an object that sits below a root, this stub moves that object's whole root
        /// hierarchy. Unity instead only warns that DontDestroyOnLoad works for root objects, and
        /// leaves the object where it is.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            SceneManagement.SceneManager.MoveToDontDestroyOnLoad(go.transform.root.gameObject);
        }
        #endregion

        #region Instantiation
        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null, null);

        public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent, false, null, null);

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) =>
            Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Cloner.Instantiate(original, null, true, position, rotation);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) =>
            Cloner.Instantiate(original, parent, true, position, rotation);

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Instantiate((Object)original, parent, worldPositionStays);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Instantiate((Object)original, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Instantiate((Object)original, position, rotation, parent);
        #endregion

        #region Finding
        /// <summary>Live objects of the type; components and game objects only when active in a scene.</summary>
        internal static IEnumerable<Object> FindLive(Type type, bool includeInactive)
        {
            foreach (Object o in s_All.ToArray())
            {
                if (!o.IsAlive || !type.IsInstanceOfType(o)) continue;
                GameObject go = o as GameObject ?? (o as Component)?.m_GameObject;
                if (go != null && (go.IsAssetPart || (!includeInactive && !go.activeInHierarchy))) continue;
                yield return o;
            }
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in FindLive(type, false)) return o;
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        // The array's element type is the requested type, as in Unity, so `as T[]` works on it.
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>(FindLive(type, false));
            var array = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(array);
            return array;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (Object o in FindLive(typeof(T), false)) list.Add((T)o);
            return list.ToArray();
        }
        #endregion
    }
}
