/*
 * Single exponential smoothing: each Smooth call blends the new raw value with the previous
 * output, which starts at zero and is kept for the next call.
 */
using UnityEngine;

public class ExponentialSmoothing
{
    protected float smoothingFactor;

    protected float lastSmoothingValue;

    public ExponentialSmoothing()
    { SetSmoothingFactor(1.0f); }

    public ExponentialSmoothing(float smoothingFactor)
    { SetSmoothingFactor(smoothingFactor); }

    public void SetSmoothingFactor(float smoothingFactor)
    {
        // The factor is clamped to 0..1; 1 passes raw values straight through, and 0 freezes the
        // output at its last value.
        this.smoothingFactor = Mathf.Clamp(smoothingFactor, 0.0f, 1.0f);
    }

    public virtual float Smooth(float rawValue)
    {
        // Example with factor 0.2, starting from zero: raw 10 gives 2, then another raw 10 gives
        // 3.6.
        var curValue = smoothingFactor * rawValue + (1.0f - smoothingFactor) * lastSmoothingValue;

        lastSmoothingValue = curValue;

        return curValue;
    }
}
