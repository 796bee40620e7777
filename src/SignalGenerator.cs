/*
 * Produces a smooth pseudo-random signal by walking along a row of Perlin noise, moving forward by
 * Step on each Sample call. The seed sets the starting x, and HasNoise can add random jitter of
 * random sign on top of the Perlin value.
 */
using UnityEngine;
using UnityEngine.Networking;

public class SignalGenerator
{
    float value;

    float noise;
    bool hasNoise;
    float noiseProbability;
    float noiseStrength;

    float perlinNoiseCount;

    public SignalGenerator(int seed)
    {
        perlinNoiseCount = seed;
        Step = 0.01f;
    }

    /// <summary>
    /// The cast happens before the multiply, so the seed is the whole seconds of Network.time times
    /// ten.
    /// </summary>
    public SignalGenerator() : this((int)Network.time * 10)
    {
    }

    public float Step { get; set; }

    public void HasNoise(bool hasNoise, float noiseProbability = 0.7f, float noiseStrength = 0.1f)
    {
        this.hasNoise = hasNoise;
        if (hasNoise)
        {
            this.noiseProbability = noiseProbability;
            this.noiseStrength = noiseStrength;
        }
        else
        {
            // Turning noise off also clears the probability and the strength.
            this.noiseProbability = 0;
            this.noiseStrength = 0;
        }
    }

    public float Sample()
    {
        value = Mathf.PerlinNoise(perlinNoiseCount, 0);

        noise = 0;
        if (hasNoise)
        {
            float probability = Random.value;
            // With probability noiseProbability an offset is added; otherwise noise stays 0.
            if (probability < noiseProbability)
            {
                noise = Random.value * noiseStrength;
                noise *= noiseStrength;
                // Gives an equal chance of a positive or negative offset.
                float signIndex = Random.value > 0.5f ? 1 : -1;
                noise = signIndex * noise;
            }
        }

        perlinNoiseCount += Step;

        return value + noise;
    }
}
