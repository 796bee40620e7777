// Stand-in for Vehicle Physics Pro's CommonTools helpers (in VehiclePhysics, where their callers find
// them): BiasedLerp.
using UnityEngine;

namespace VehiclePhysics
{
    public static class CommonTools
    {
        /// <summary>x (0..1) bent by bias (0..1): bias 0.5 gives x itself, lower biases keep the result low
        /// until x nears 1, higher ones raise it early. Schlick's bias: x / ((1/bias - 2)(1 - x) + 1).</summary>
        public static float BiasedLerp(float x, float bias)
        {
            x = Mathf.Clamp01(x);
            bias = Mathf.Clamp(bias, 0.0001f, 0.9999f);
            return x / ((1f / bias - 2f) * (1f - x) + 1f);
        }
    }
}
