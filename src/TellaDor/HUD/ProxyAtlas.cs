using System;
using System.Collections.Generic;
using System.IO;
using TellaDor.Services;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// An atlas of the GUI manager configuration, loaded once by PreCache from the asset bundles or
    /// from Resources, and handed to whoever asks for it by its key.
    /// </summary>
    public class ProxyAtlas
    {
        /// <summary>
        /// Asset name with its ".asset" extension, as the bundles name it.
        /// </summary>
        public string atlasName;
        public bool fromBundles;

        [Inject]
        private IBundleService bundleService;

        private Atlas atlas;

        private List<Action<UnityEngine.Object>> waiting = new List<Action<UnityEngine.Object>>();

        public void PreCache()
        {
            if (fromBundles)
            {
                bundleService.LoadAsset(atlasName, OnAtlasLoaded);
            }
            else
            {
                bundleService.LoadFromResources(Path.GetFileNameWithoutExtension(atlasName), OnAtlasLoaded);
            }
        }

        /// <summary>
        /// Null while the atlas is loading; onAtlasReady (when given) then gets it once loaded, or
        /// at once if it already is.
        /// </summary>
        public Atlas GetAtlas(Action<UnityEngine.Object> onAtlasReady)
        {
            if (onAtlasReady != null)
            {
                if (atlas != null)
                {
                    onAtlasReady(atlas);
                }
                else
                {
                    waiting.Add(onAtlasReady);
                }
            }
            return atlas;
        }

        public void Release()
        {
            atlas = null;
        }

        private void OnAtlasLoaded(UnityEngine.Object loaded)
        {
            atlas = loaded as Atlas;

            List<Action<UnityEngine.Object>> callbacks = waiting;
            waiting = new List<Action<UnityEngine.Object>>();
            for (int i = 0; i < callbacks.Count; i++)
            {
                callbacks[i](atlas);
            }
        }
    }
}
