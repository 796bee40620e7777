// Stand-in for Unity's UnityEngine.Light, Flare and ReflectionProbe: nothing is lit; a light's settings
// are plain data read back, a flare is an asset reference, a reflection probe renders nothing.
namespace UnityEngine
{
    public enum LightType
    {
        Spot = 0,
        Directional = 1,
        Point = 2,
        Area = 3
    }

    public enum LightShadows
    {
        None = 0,
        Hard = 1,
        Soft = 2
    }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
        public float spotAngle = 30f;
        public LightShadows shadows;
    }

    public class Flare : Object
    {
    }

    public class ReflectionProbe : Behaviour
    {
        private static int s_NextRenderId;

        /// <summary>Nothing is rendered; returns the id of the (already finished) render.</summary>
        public int RenderProbe() => ++s_NextRenderId;
    }
}
