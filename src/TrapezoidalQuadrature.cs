/*
 * Integrates a sampled function with the trapezoidal rule, one sample per Update, and keeps both
 * the last slice and the running total.
 */
using UnityEngine;

public class TrapezoidalQuadrature
{
    private float y;
    private float lastY;
    private float firstAreaCorrector;
    private float deltaArea;
    private float sumArea;

    public TrapezoidalQuadrature()
    {
        firstAreaCorrector = 0.0f;
        sumArea = 0.0f;
    }

    public float DeltaArea { get { return deltaArea; } }
    public float SumArea { get { return sumArea; } }

    public void Update(float newY, float dx)
    {
        lastY = y;
        y = newY;

        // The first call has no earlier sample, so its slice is forced to 0. Example: Update(2,
        // 0.5) adds 0, then Update(4, 0.5) adds 0.5 × (2 + 4) × 0.5 = 1.5.
        deltaArea = firstAreaCorrector * 0.5f * (lastY + y) * dx;
        sumArea += deltaArea;

        firstAreaCorrector = 1;
    }
}
