using UnityEngine;

namespace VehicleDynamics.Sensor
{
    /// <summary>
    /// Shapes a sensor's 0..1 value: the bias blends the linear value with its square root, so a
    /// higher bias makes small values count more (0.25 gives 0.25 with bias 0 and 0.5 with bias 1).
    /// </summary>
    public static class SensorMath
    {
        public static float NonLinear(float value01, float bias)
        {
            value01 = Mathf.Clamp01(value01);
            return Mathf.Lerp(value01, Mathf.Sqrt(value01), Mathf.Clamp01(bias));
        }

        /// <summary>
        /// The same for a signed value, keeping its sign (-1..1).
        /// </summary>
        public static float SignedNonLinear(float value, float bias)
        {
            return Mathf.Sign(value) * NonLinear(Mathf.Abs(value), bias);
        }
    }
}
