// Stand-in for Unity's UnityEngine.Resources: assets by path. A path finds, in order, an asset registered
// in code with Resources.Register (stand-in member), then a file under Application.dataPath + "/Resources/"
// whose name without its last extension is the path's last part: "*.prefab" is a prefab definition (a
// GameObject template), "*.asset" a ScriptableObject definition, "*.mat" a material, "*.tex" a blank texture,
// "*.renderTexture" a render texture (all: see PrefabLoader), "*.png" a sprite (its art is not read: blank), "*.mixer"
// an audio mixer (nothing of it is read: no parameter set), any other file a TextAsset. Loaded files are cached per
// file. Load<T> of a component type on a GameObject asset returns that component of the asset's root.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Object> s_FileCache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        internal static void Reset()
        {
            s_Registered.Clear();
            s_FileCache.Clear();
        }

        private static string Normalise(string path) => (path ?? "").Replace('\\', '/').Trim('/');

        /// <summary>Stand-in: makes an asset loadable by path; it is named after the path's last part. A GameObject
        /// (a component stands for its object) becomes a prefab template: a root outside every scene, never active
        /// in a hierarchy (components it had get OnDisable; components added after registering get no Awake);
        /// Instantiate makes live copies.</summary>
        public static void Register(string path, Object asset)
        {
            path = Normalise(path);
            if ((object)asset == null) throw new ArgumentNullException(nameof(asset));
            if (asset is Component component) asset = component.gameObject;
            asset.name = path.Substring(path.LastIndexOf('/') + 1);
            if (asset is GameObject go) MakeTemplate(go);
            s_Registered[path] = asset;
        }

        internal static void MakeTemplate(GameObject go)
        {
            if (go.m_Transform.m_Parent != null) go.m_Transform.SetParent(null, false);
            if (go.m_IsAsset) return;
            bool wasActive = go.activeInHierarchy;
            go.m_IsAsset = true;
            go.m_SceneHandle = 0;
            if (wasActive) Lifecycle.OnHierarchyActiveChanged(go, false);
        }

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalise(path);
            if (s_Registered.TryGetValue(path, out Object registered))
            {
                Object match = Match(registered, systemTypeInstance);
                if (match != null) return match;
            }
            foreach (string file in FilesFor(path))
            {
                Object asset = LoadFile(file);
                Object match = Match(asset, systemTypeInstance);
                if (match != null) return match;
            }
            return null;
        }

        private static Object Match(Object asset, Type type)
        {
            if (asset == null) return null;
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && (typeof(Component).IsAssignableFrom(type) || type.IsInterface)) return go.GetComponent(type);
            return null;
        }

        /// <summary>Definition files first (prefab, asset or material), then the others, each group by name.</summary>
        private static IEnumerable<string> FilesFor(string path)
        {
            int slash = path.LastIndexOf('/');
            string dir = Path.Combine(Application.dataPath, "Resources", slash < 0 ? "" : path.Substring(0, slash));
            string name = path.Substring(slash + 1);
            if (name.Length == 0 || !Directory.Exists(dir)) return new string[0];
            var files = new List<string>();
            foreach (string f in Directory.GetFiles(dir))
                if (string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)) files.Add(f);
            files.Sort((a, b) =>
            {
                int ra = Rank(a), rb = Rank(b);
                return ra != rb ? ra.CompareTo(rb) : string.CompareOrdinal(a, b);
            });
            return files;
        }

        private static int Rank(string file)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            return ext == ".prefab" ? 0 : ext == ".asset" || ext == ".mat" || ext == ".tex" || ext == ".rendertexture" || ext == ".mixer" ? 1 : 2;
        }

        private static Object LoadFile(string file)
        {
            if (s_FileCache.TryGetValue(file, out Object cached) && cached != null) return cached;
            string name = Path.GetFileNameWithoutExtension(file);
            string ext = Path.GetExtension(file).ToLowerInvariant();
            Object asset;
            try
            {
                if (ext == ".prefab") asset = PrefabLoader.LoadPrefab(file, name);
                else if (ext == ".asset") asset = PrefabLoader.LoadScriptableObject(file, name);
                else if (ext == ".mat") asset = PrefabLoader.LoadMaterial(file, name);
                else if (ext == ".rendertexture") asset = PrefabLoader.LoadRenderTexture(file, name);
                else if (ext == ".tex") asset = PrefabLoader.LoadTexture(file, name);
                else if (ext == ".png") asset = new Sprite { name = name };
                else if (ext == ".mixer") asset = new Audio.AudioMixer { name = name };
                else asset = new TextAsset(File.ReadAllBytes(file)) { name = name };
            }
            catch (Exception e)
            {
                Debug.LogError("Resources: could not load '" + file + "': " + e.Message);
                return null;
            }
            s_FileCache[file] = asset;
            return asset;
        }

        /// <summary>Nothing can tell which assets are unused here, so all stay; the operation is done at once.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        /// <summary>Forgets a loaded file asset (a later Load reads it again).</summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            string key = null;
            foreach (KeyValuePair<string, Object> kv in s_FileCache)
                if (kv.Value == (object)assetToUnload) key = kv.Key;
            if (key != null) s_FileCache.Remove(key);
        }
    }
}
