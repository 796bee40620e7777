// Stand-in for Unity's UnityEngine.Material, MaterialPropertyBlock and Shader: nothing is shaded. A
// material keeps its shader and its named properties (floats, colours, vectors, textures) and reads them
// back; a property block does the same per renderer; Shader.Find hands out one shader object per name and
// the global shader properties are kept (and read back) until UnityPlayer.Reset.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        /// <summary>A copy of the source's shader, name and properties.</summary>
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (KeyValuePair<string, object> p in source.m_Properties) m_Properties[p.Key] = p.Value;
        }

        public Shader shader { get; set; }

        public Texture mainTexture
        {
            get => GetTexture("_MainTex");
            set => SetTexture("_MainTex", value);
        }

        private T Get<T>(string name) => m_Properties.TryGetValue(name, out object v) && v is T t ? t : default(T);

        public void SetFloat(string name, float value) => m_Properties[name] = value;
        public float GetFloat(string name) => Get<float>(name);
        public void SetColor(string name, Color value) => m_Properties[name] = value;
        public void SetVector(string name, Vector4 value) => m_Properties[name] = value;
        public void SetTexture(string name, Texture value) => m_Properties[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name);
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value) => m_Floats[name] = value;

        public float GetFloat(string name) => m_Floats.TryGetValue(name, out float v) ? v : 0f;

        internal MaterialPropertyBlock Copy()
        {
            var copy = new MaterialPropertyBlock();
            copy.CopyFrom(this);
            return copy;
        }

        internal void CopyFrom(MaterialPropertyBlock source)
        {
            m_Floats.Clear();
            foreach (KeyValuePair<string, float> p in source.m_Floats) m_Floats[p.Key] = p.Value;
        }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, object> s_Globals = new Dictionary<string, object>();

        static Shader()
        {
            UnityPlayer.Resetting += () =>
            {
                s_Shaders.Clear();
                s_Globals.Clear();
            };
        }

        private Shader() { }

        /// <summary>The shader of that name (one object per name).</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            if (!s_Shaders.TryGetValue(name, out Shader s) || s == null) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }

        public bool isSupported => true;

        public static void SetGlobalFloat(string name, float value) => s_Globals[name] = value;
        public static void SetGlobalColor(string name, Color value) => s_Globals[name] = value;

        /// <summary>Reads back a global set by SetGlobalFloat (0 if none).</summary>
        public static float GetGlobalFloat(string name) => s_Globals.TryGetValue(name, out object v) && v is float f ? f : 0f;

        /// <summary>Reads back a global set by SetGlobalColor (clear if none).</summary>
        public static Color GetGlobalColor(string name) => s_Globals.TryGetValue(name, out object v) && v is Color c ? c : default(Color);
    }
}
