/*
 * Extends single exponential smoothing with a trend term, so the output follows steady drifts with
 * less lag. The base class holds the smoothing factor and the last smoothed level. This class adds
 * a trend factor and the last trend; both state values are updated on every Smooth call and both
 * start at zero.
 */
using UnityEngine;

public class DoubleExponentialSmoothing : ExponentialSmoothing
{
    private float trendSmoothingFactor;

    private float lastTrendSmoothingValue;

    public DoubleExponentialSmoothing()
    {
        // With factors of 1, Smooth returns the raw input unchanged, and the trend is the raw
        // difference between calls.
        SetSmoothingFactor(1.0f);
        SetTrendSmoothingFactor(1.0f);
    }

    public DoubleExponentialSmoothing(float smoothingFactor, float trendSmoothingFactor)
    {
        SetSmoothingFactors(smoothingFactor, trendSmoothingFactor);
    }

    public void SetSmoothingFactors(float smoothingFactor, float trendSmoothingFactor)
    {
        SetSmoothingFactor(smoothingFactor);
        SetTrendSmoothingFactor(trendSmoothingFactor);
    }

    public void SetTrendSmoothingFactor(float trendSmoothingFactor)
    {
        this.trendSmoothingFactor = Mathf.Clamp(trendSmoothingFactor, 0.0f, 1.0f);
    }

    public override float Smooth(float rawValue)
    {
        // The new level blends the raw value with the previous level moved on by the previous
        // trend. Example with both factors at 0.5, starting from zero: raw 10 gives level 5 and
        // trend 2.5, and a second raw 10 gives level 8.75 and trend 3.125.
        var curValue = smoothingFactor * rawValue + (1.0f - smoothingFactor) * (lastSmoothingValue + lastTrendSmoothingValue);
        // This must run before lastSmoothingValue is overwritten, because the trend is the change
        // from the old level to the new one.
        lastTrendSmoothingValue = trendSmoothingFactor * (curValue - lastSmoothingValue) + (1.0f - trendSmoothingFactor) * lastTrendSmoothingValue;
        lastSmoothingValue = curValue;

        return curValue;
    }
}
