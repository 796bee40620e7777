// Stand-in for Unity's UnityEngine.SystemInfo: the capabilities of the stand-in's renderer, which draws
// nothing and accepts every render texture format and image effect it declares.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static bool supportsImageEffects => true;
        public static bool supportsRenderTextures => true;

        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;
    }
}
