// Stand-in for the post-processing stack v1 (UnityEngine.PostProcessing): nothing is rendered. A profile
// holds its effect models; each model has an enabled flag and a settings struct, plain data read back
// (a copy of the profile, by Instantiate, copies them).
using System;

namespace UnityEngine.PostProcessing
{
    public class PostProcessingProfile : ScriptableObject
    {
        /// <summary>
        /// Each model here starts with enabled false and with every settings field zero or the
        /// first enum value. In the real post-processing stack, each model's settings start from
        /// that model's Settings.defaultSettings.
        /// </summary>
        public BuiltinDebugViewsModel debugViews = new BuiltinDebugViewsModel();
        public FogModel fog = new FogModel();
        public AntialiasingModel antialiasing = new AntialiasingModel();
        public AmbientOcclusionModel ambientOcclusion = new AmbientOcclusionModel();
        public ScreenSpaceReflectionModel screenSpaceReflection = new ScreenSpaceReflectionModel();
        public EyeAdaptationModel eyeAdaptation = new EyeAdaptationModel();
        public ColorGradingModel colorGrading = new ColorGradingModel();
        public BloomModel bloom = new BloomModel();
    }

    /// <summary>The camera part that applies a profile.</summary>
    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }

    [Serializable]
    public abstract class PostProcessingModel
    {
        public bool enabled;
    }

    [Serializable]
    public class BuiltinDebugViewsModel : PostProcessingModel
    {
        public enum Mode
        {
            None,
            Depth,
            Normals,
            MotionVectors,
            AmbientOcclusion,
            EyeAdaptation
        }

        [Serializable]
        public struct Settings
        {
            public Mode mode;
        }

        public Settings settings;
    }

    [Serializable]
    public class FogModel : PostProcessingModel
    {
        [Serializable]
        public struct Settings
        {
            public bool excludeSkybox;
        }

        public Settings settings;
    }

    [Serializable]
    public class AntialiasingModel : PostProcessingModel
    {
        public enum Method
        {
            Fxaa,
            Taa
        }

        public enum FxaaPreset
        {
            ExtremePerformance,
            Performance,
            Default,
            Quality,
            ExtremeQuality
        }

        [Serializable]
        public struct FxaaSettings
        {
            public FxaaPreset preset;
        }

        [Serializable]
        public struct TaaSettings
        {
            public float jitterSpread;
            public float sharpen;
            public float stationaryBlending;
            public float motionBlending;
        }

        [Serializable]
        public struct Settings
        {
            public Method method;
            public FxaaSettings fxaaSettings;
            public TaaSettings taaSettings;
        }

        public Settings settings;
    }

    [Serializable]
    public class AmbientOcclusionModel : PostProcessingModel
    {
        public enum SampleCount
        {
            Lowest = 3,
            Low = 6,
            Medium = 10,
            High = 16
        }

        [Serializable]
        public struct Settings
        {
            public float intensity;
            public float radius;
            public SampleCount sampleCount;
            public bool downsampling;
            public bool forceForwardCompatibility;
            public bool ambientOnly;
            public bool highPrecision;
        }

        public Settings settings;
    }

    [Serializable]
    public class ScreenSpaceReflectionModel : PostProcessingModel
    {
        public enum SSRReflectionBlendType
        {
            PhysicallyBased,
            Additive
        }

        public enum SSRResolution
        {
            High = 0,
            Low = 2
        }

        [Serializable]
        public struct IntensitySettings
        {
            public float reflectionMultiplier;
            public float fadeDistance;
            public float fresnelFade;
            public float fresnelFadePower;
        }

        [Serializable]
        public struct ReflectionSettings
        {
            public SSRReflectionBlendType blendType;
            public SSRResolution reflectionQuality;
            public float maxDistance;
            public int iterationCount;
            public int stepSize;
            public float widthModifier;
            public float reflectionBlur;
            public bool reflectBackfaces;
        }

        [Serializable]
        public struct ScreenEdgeMask
        {
            public float intensity;
        }

        [Serializable]
        public struct Settings
        {
            public ReflectionSettings reflection;
            public IntensitySettings intensity;
            public ScreenEdgeMask screenEdgeMask;
        }

        public Settings settings;
    }

    [Serializable]
    public class EyeAdaptationModel : PostProcessingModel
    {
        public enum EyeAdaptationType
        {
            Progressive,
            Fixed
        }

        [Serializable]
        public struct Settings
        {
            public float lowPercent;
            public float highPercent;
            public float minLuminance;
            public float maxLuminance;
            public float keyValue;
            public bool dynamicKeyValue;
            public EyeAdaptationType adaptationType;
            public float speedUp;
            public float speedDown;
            public int logMin;
            public int logMax;
        }

        public Settings settings;
    }

    [Serializable]
    public class ColorGradingModel : PostProcessingModel
    {
        /// <summary>
        /// The real color grading settings hold tonemapping, basic, channel mixer, color wheel and
        /// curve settings. This struct has no fields, so none of those can be set or read here.
        /// </summary>
        [Serializable]
        public struct Settings
        {
        }

        public Settings settings;
    }

    [Serializable]
    public class BloomModel : PostProcessingModel
    {
        [Serializable]
        public struct BloomSettings
        {
            public float threshold;
            public float thresholdLinear;
            public float intensity;
            public float softKnee;
            public float radius;
            public bool antiFlicker;
        }

        [Serializable]
        public struct Settings
        {
            public BloomSettings bloom;
        }

        public Settings settings;
    }
}
