/*
 * Smooths a Vector3 by running an independent double exponential smoother on each axis, with
 * factors that can be edited in the inspector. Init must run before Smooth because it creates the
 * three filters, and calling it again discards their accumulated state.
 */
using UnityEngine;
using System;

[Serializable]
public class Vector3Smoothing
{
    private DoubleExponentialSmoothing[] noiseFilters;
    private const int VECTOR_LENGTH = 3;

    [Range(0, 1)]
    public float smoothingFactor = 0.2f;
    [Range(0, 1)]
    public float trendSmoothingFactor = 0.01f;

    public void Init()
    {
        noiseFilters = new DoubleExponentialSmoothing[VECTOR_LENGTH];

        for (int i = 0; i < VECTOR_LENGTH; i++)
        {
            noiseFilters[i] = new DoubleExponentialSmoothing(smoothingFactor, trendSmoothingFactor);
        }
    }

    public Vector3 Smooth(Vector3 rawValue)
    {
        // Pushing the current factors on every call lets inspector edits take effect at once
        // without resetting the filters' state.
        SetFactors();

        rawValue.x = Smooth(noiseFilters[0], rawValue.x);
        rawValue.y = Smooth(noiseFilters[1], rawValue.y);
        rawValue.z = Smooth(noiseFilters[2], rawValue.z);

        return rawValue;
    }

    /// <summary>
    /// The base-typed parameter still reaches the trend-aware Smooth through virtual dispatch.
    /// </summary>
    private float Smooth(ExponentialSmoothing noiseFilter, float rawValue)
    {
        return noiseFilter.Smooth(rawValue);
    }

    private void SetFactors()
    {
        for (int i = 0; i < VECTOR_LENGTH; i++)
        {
            noiseFilters[i].SetSmoothingFactors(smoothingFactor, trendSmoothingFactor);
        }
    }
}
