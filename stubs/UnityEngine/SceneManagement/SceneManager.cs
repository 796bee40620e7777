// Stand-in for Unity's UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode). Scenes are
// code: SceneManager.RegisterScene(name, build) (stand-in member) registers an action that creates the
// scene's root objects; build indices follow registration order. A load builds the scene with all of
// its objects created before any Awake (sorted by execution order), then raises the events. LoadScene
// and UnloadSceneAsync take effect at the start of the next frame; LoadSceneAsync completes over the following frames.
// Single mode destroys the objects of the loaded scenes except those moved by DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene : IEquatable<Scene>
    {
        private readonly int m_Handle;

        internal Scene(int handle) { m_Handle = handle; }

        internal int handle => m_Handle;
        private SceneManager.Record Info => SceneManager.Get(m_Handle);

        public string name => Info?.Name;
        /// <summary>
        /// The path is always built from the scene name under a fixed Assets/Scenes folder. Unity
        /// reports the actual path of the scene asset.
        /// </summary>
        public string path => Info == null ? null : "Assets/Scenes/" + Info.Name + ".unity";
        public int buildIndex => Info?.BuildIndex ?? -1;
        public bool isLoaded => Info != null && Info.Loaded;
        public bool IsValid() => Info != null;
        public int rootCount => GetRootGameObjects().Length;

        public GameObject[] GetRootGameObjects()
        {
            var result = new List<GameObject>();
            GetRootGameObjects(result);
            return result.ToArray();
        }

        /// <summary>
        /// An invalid handle or an unloaded scene gives an empty list here. Unity throws an
        /// ArgumentException when asked for the root objects of a scene that is not loaded.
        /// </summary>
        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            if (m_Handle == 0) return;
            foreach (GameObject go in GameObject.LiveGameObjects())
                if (go.m_Transform.m_Parent == null && !go.m_IsAsset && go.m_SceneHandle == m_Handle) rootGameObjects.Add(go);
        }

        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
        public bool Equals(Scene other) => m_Handle == other.m_Handle;
        public override bool Equals(object other) => other is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
        public override string ToString() => name ?? "";
    }

    public static class SceneManager
    {
        internal sealed class Record
        {
            internal int Handle;
            internal string Name;
            internal int BuildIndex;
            internal bool Loaded;
        }

        private sealed class Registration
        {
            internal string Name;
            internal Action Build;
        }

        private sealed class PendingLoad
        {
            internal Registration Scene;
            internal Record Unloaded;
            internal LoadSceneMode Mode;
            internal AsyncOperation Operation;
            internal int Ticks;
        }

        private static readonly List<Registration> s_Registered = new List<Registration>();
        private static readonly List<Record> s_Loaded = new List<Record>();
        private static readonly Dictionary<int, Record> s_Records = new Dictionary<int, Record>();
        private static readonly List<PendingLoad> s_Pending = new List<PendingLoad>();
        private static int s_NextHandle;
        private static int s_Active;
        private static int s_Building;
        private static int s_DontDestroyOnLoad;

        static SceneManager() { Reset(); }

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        /// <summary>Stand-in: registers a scene by name; build creates its root objects. The index is the registration order.</summary>
        public static void RegisterScene(string name, Action build)
        {
            s_Registered.RemoveAll(r => r.Name == name);
            s_Registered.Add(new Registration { Name = name, Build = build });
        }

        internal static void Reset()
        {
            s_Registered.Clear();
            s_Loaded.Clear();
            s_Records.Clear();
            s_Pending.Clear();
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
            s_NextHandle = 0;
            s_Building = 0;
            s_DontDestroyOnLoad = NewRecord("DontDestroyOnLoad", -1).Handle;
            Record initial = NewRecord("Untitled", -1);
            s_Loaded.Add(initial);
            s_Active = initial.Handle;
        }

        private static Record NewRecord(string name, int buildIndex)
        {
            var r = new Record { Handle = ++s_NextHandle, Name = name, BuildIndex = buildIndex, Loaded = true };
            s_Records[r.Handle] = r;
            return r;
        }

        internal static Record Get(int handle) => handle != 0 && s_Records.TryGetValue(handle, out Record r) ? r : null;

        /// <summary>Scene that new root objects join: the one being built, else the active one.</summary>
        internal static int CreationSceneHandle => s_Building != 0 ? s_Building : s_Active;

        internal static void MoveToDontDestroyOnLoad(GameObject root)
        {
            if (root.m_IsAsset) return;
            root.m_SceneHandle = s_DontDestroyOnLoad;
        }

        internal static int RootIndexOf(GameObject go)
        {
            var roots = new List<GameObject>();
            new Scene(go.m_SceneHandle).GetRootGameObjects(roots);
            return roots.IndexOf(go);
        }

        public static int sceneCount => s_Loaded.Count;
        public static int sceneCountInBuildSettings => s_Registered.Count;

        public static Scene GetActiveScene() => new Scene(s_Active);

        public static bool SetActiveScene(Scene scene)
        {
            Record r = Get(scene.handle);
            if (r == null || !r.Loaded || !s_Loaded.Contains(r)) return false;
            if (r.Handle != s_Active)
            {
                var old = new Scene(s_Active);
                s_Active = r.Handle;
                activeSceneChanged?.Invoke(old, scene);
            }
            return true;
        }

        public static Scene GetSceneAt(int index) => new Scene(s_Loaded[index].Handle);

        public static Scene GetSceneByName(string name)
        {
            foreach (Record r in s_Loaded)
                if (r.Name == name) return new Scene(r.Handle);
            return default(Scene);
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            foreach (Record r in s_Loaded)
                if (r.BuildIndex == buildIndex) return new Scene(r.Handle);
            return default(Scene);
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            // A child object, or a scene that does not exist, is silently ignored here. Unity
            // raises an error in both cases instead of doing nothing.
            if (go.m_Transform.m_Parent == null && Get(scene.handle) != null) go.m_SceneHandle = scene.handle;
        }

        private static Registration Find(string name) => s_Registered.Find(r => r.Name == name);
        private static Registration Find(int index) => index >= 0 && index < s_Registered.Count ? s_Registered[index] : null;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Queue(Find(sceneName), sceneName, mode, null);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => Queue(Find(sceneBuildIndex), "#" + sceneBuildIndex, mode, null);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Queue(Find(sceneName), sceneName, mode, new AsyncOperation());
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) =>
            Queue(Find(sceneBuildIndex), "#" + sceneBuildIndex, mode, new AsyncOperation());

        private static AsyncOperation Queue(Registration scene, string requested, LoadSceneMode mode, AsyncOperation op)
        {
            if (scene == null)
            {
                Debug.LogError("Scene '" + requested + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            s_Pending.Add(new PendingLoad { Scene = scene, Mode = mode, Operation = op });
            return op;
        }

        /// <summary>Start of a frame: synchronous loads happen; the first asynchronous load advances (0.9 after
        /// one frame, loaded on a later frame once allowSceneActivation is true).</summary>
        internal static void ProcessPending()
        {
            bool asyncSeen = false;
            foreach (PendingLoad p in s_Pending.ToArray())
            {
                if (p.Unloaded != null)
                {
                    s_Pending.Remove(p);
                    if (s_Loaded.Contains(p.Unloaded)) Unload(p.Unloaded);
                    p.Operation.Complete();
                    continue;
                }
                if (p.Operation == null)
                {
                    s_Pending.Remove(p);
                    Load(p.Scene, p.Mode);
                    continue;
                }
                if (asyncSeen) continue;
                asyncSeen = true;
                p.Ticks++;
                if (p.Ticks == 1)
                {
                    p.Operation.progress = 0.9f;
                    continue;
                }
                if (!p.Operation.allowSceneActivation) continue;
                s_Pending.Remove(p);
                Load(p.Scene, p.Mode);
                p.Operation.Complete();
            }
        }

        private static void Load(Registration scene, LoadSceneMode mode)
        {
            int previousActive = s_Active;
            if (mode == LoadSceneMode.Single)
                foreach (Record old in s_Loaded.ToArray()) Unload(old);
            var record = NewRecord(scene.Name, s_Registered.IndexOf(scene));
            record.Loaded = false;
            s_Loaded.Add(record);
            if (mode == LoadSceneMode.Single)
            {
                s_Active = record.Handle;
                Time.s_LevelLoadTime = Time.s_Time;
            }
            int previousBuilding = s_Building;
            s_Building = record.Handle;
            Lifecycle.BeginDefer();
            try
            {
                scene.Build?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_Building = previousBuilding;
                Lifecycle.EndDefer();
            }
            record.Loaded = true;
            if (mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(new Scene(previousActive), new Scene(record.Handle));
            sceneLoaded?.Invoke(new Scene(record.Handle), mode);
        }

        private static void Unload(Record record)
        {
            var scene = new Scene(record.Handle);
            foreach (GameObject root in scene.GetRootGameObjects()) Lifecycle.DestroyNow(root);
            record.Loaded = false;
            s_Loaded.Remove(record);
            if (s_Active == record.Handle) s_Active = s_Loaded.Count > 0 ? s_Loaded[0].Handle : 0;
            sceneUnloaded?.Invoke(scene);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));

        /// <summary>Unloads (destroying the scene's objects) at the start of the next frame, in turn with the loads asked
        /// before it; refuses the last loaded scene.</summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            Record r = Get(scene.handle);
            if (r == null || !s_Loaded.Contains(r) || s_Loaded.Count <= 1)
            {
                Debug.LogWarning("Unloading the last loaded scene or an invalid scene is not supported.");
                return null;
            }
            var op = new AsyncOperation();
            s_Pending.Add(new PendingLoad { Unloaded = r, Operation = op });
            return op;
        }
    }
}
