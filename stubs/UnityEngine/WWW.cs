// Stand-in for Unity's UnityEngine.WWW and AssetBundle: a download started by the constructor (file:// read
// from disk, http(s) with HttpClient), waited for by yielding it; error holds the failure. An asset bundle
// is the downloaded bytes: Unity's bundle format is not read, so no asset comes out of it.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient s_Http = new HttpClient();
        private readonly Task<byte[]> m_Load;
        private AssetBundle m_Bundle;

        public WWW(string url)
        {
            m_Load = Load(url);
        }

        private static async Task<byte[]> Load(string url)
        {
            var uri = new Uri(url);
            if (uri.IsFile) return await File.ReadAllBytesAsync(uri.LocalPath);
            using (HttpResponseMessage response = await s_Http.GetAsync(uri))
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsByteArrayAsync();
            }
        }

        public override bool keepWaiting => !m_Load.IsCompleted;

        /// <summary>Null while loading or after success; the failure's message otherwise.</summary>
        public string error => m_Load.IsFaulted ? m_Load.Exception.GetBaseException().Message : null;

        public AssetBundle assetBundle
        {
            get
            {
                if (m_Bundle == null && m_Load.IsCompletedSuccessfully) m_Bundle = new AssetBundle();
                return m_Bundle;
            }
        }

        public void Dispose() { }
    }

    public class AssetBundle : Object
    {
        /// <summary>The bundle's contents cannot be read here: null.</summary>
        public Object LoadAsset(string name) => null;

        public void Unload(bool unloadAllLoadedObjects) => Destroy(this);
    }
}
