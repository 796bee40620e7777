// Stand-in for Unity's UnityEngine.QualitySettings: nothing is rendered; the quality level and the
// settings are plain data read back (defaults again after UnityPlayer.Reset).
namespace UnityEngine
{
    public enum ShadowQuality
    {
        Disable = 0,
        HardOnly = 1,
        All = 2
    }

    public enum ShadowResolution
    {
        Low = 0,
        Medium = 1,
        High = 2,
        VeryHigh = 3
    }

    public enum ShadowProjection
    {
        CloseFit = 0,
        StableFit = 1
    }

    public enum AnisotropicFiltering
    {
        Disable = 0,
        Enable = 1,
        ForceEnable = 2
    }

    public static class QualitySettings
    {
        private static int s_Level;

        public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static AnisotropicFiltering anisotropicFiltering { get; set; }
        public static int antiAliasing { get; set; }
        public static float lodBias { get; set; }
        public static int maximumLODLevel { get; set; }
        public static int maxQueuedFrames { get; set; }
        public static int pixelLightCount { get; set; }
        public static bool realtimeReflectionProbes { get; set; }
        public static ShadowQuality shadows { get; set; }
        public static ShadowResolution shadowResolution { get; set; }
        public static ShadowProjection shadowProjection { get; set; }
        public static float shadowDistance { get; set; }
        public static float shadowNearPlaneOffset { get; set; }
        public static int shadowCascades { get; set; }
        public static float shadowCascade2Split { get; set; }
        public static Vector3 shadowCascade4Split { get; set; }
        public static int vSyncCount { get; set; }

        static QualitySettings()
        {
            Reset();
            UnityPlayer.Resetting += Reset;
        }

        private static void Reset()
        {
            s_Level = 5;
            anisotropicFiltering = AnisotropicFiltering.Enable;
            antiAliasing = 2;
            lodBias = 2f;
            maximumLODLevel = 0;
            maxQueuedFrames = -1;
            pixelLightCount = 4;
            realtimeReflectionProbes = true;
            shadows = ShadowQuality.All;
            shadowResolution = ShadowResolution.VeryHigh;
            shadowProjection = ShadowProjection.StableFit;
            shadowDistance = 150f;
            shadowNearPlaneOffset = 3f;
            shadowCascades = 4;
            shadowCascade2Split = 1f / 3f;
            shadowCascade4Split = new Vector3(0.067f, 0.2f, 0.467f);
            vSyncCount = 1;
        }

        public static int GetQualityLevel() => s_Level;

        /// <summary>
        /// Only the level index moves, clamped to the range 0 through 5. The applyExpensiveChanges
        /// argument is ignored and none of the properties change. Unity instead loads the new
        /// level's settings into those properties.
        /// </summary>
        public static void IncreaseLevel(bool applyExpensiveChanges) => s_Level = Mathf.Min(s_Level + 1, names.Length - 1);

        public static void DecreaseLevel(bool applyExpensiveChanges) => s_Level = Mathf.Max(s_Level - 1, 0);
    }
}
