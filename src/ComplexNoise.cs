/*
 * Builds a per-sample signal by blending a sine wave and a Perlin noise wave with two weights,
 * optionally gated by a square wave made from thresholded Perlin noise. Update(x) calls each
 * nested wave's own Update with the same x and reads back its value field, so the waves must be
 * assigned before the first call. With doSquare off, the square wave is not evaluated, so its
 * value and rawValue keep whatever they last held.
 */
using System;
using UnityEngine;

[Serializable]
public class ComplexNoise
{
    [Header("Final Settings")]
    public float sinPercentage = 0.5f;
    public float noisePercentage = 0.5f;
    public Sin sinWave;
    public Perlin perlinWave;
    public Square squareWave;

    public bool doSquare;

    public float finalValue;

    public void Update(float x)
    {
        sinWave.Update(x);
        perlinWave.Update(x);

        // The weights are applied as given and are not normalized; with the defaults 0.5 and 0.5
        // and amplitudes of 1, the sum stays between 0 and about 1.
        finalValue = perlinWave.value * noisePercentage + sinWave.value * sinPercentage;

        if (doSquare)
        {
            squareWave.Update(x);
            // Multiplying by a value that is either 0 or the square amplitude turns the blended
            // signal fully off or scales it.
            finalValue *= squareWave.value;
        }
    }

    [Serializable]
    public abstract class Wave
    {
        public float amplitude = 1.0f;
        public float frecuency = 6.0f;
        public float phase;
        /// <summary>
        /// Result of the latest Update, which ComplexNoise reads after each call.
        /// </summary>
        public float value;

        public abstract void Update(float x);
    }

    [Serializable]
    public class Sin : Wave
    {
        const float PI_2 = 2 * Mathf.PI;

        public override void Update(float x)
        {
            value = Mathf.Sin(PI_2 * frecuency * x + phase);
            // Shifts the sine from −1..1 to 0..1 before scaling, so at x = 0 with phase 0 the
            // value is 0.5 × amplitude.
            value = (value + 1) / 2.0f;
            value *= amplitude;
        }
    }

    [Serializable]
    public class Perlin : Wave
    {
        public override void Update(float x)
        {
            // Samples Unity's Perlin noise along the row y = 0, so frecuency stretches it along x
            // and phase shifts where it starts.
            value = Mathf.PerlinNoise(frecuency * x + phase, 0) * amplitude;
        }
    }

    [Serializable]
    public class Square : Wave
    {
        public float threshold = 0.5f;

        /// <summary>
        /// The unthresholded noise sample, kept next to the gated value.
        /// </summary>
        public float rawValue;

        public override void Update(float x)
        {
            rawValue = Mathf.PerlinNoise(frecuency * x + phase, 0);
            // Noise at or above the threshold gives 1 and anything below gives 0; with threshold
            // 0.5, a sample of 0.62 becomes 1 and 0.41 becomes 0.
            value = rawValue >= threshold ? 1.0f : 0;
            value *= amplitude;
        }
    }
}
