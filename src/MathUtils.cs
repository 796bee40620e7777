using System;
using UnityEngine;

/// <summary>
/// Number helpers shared by input, output, replay and perception code.
/// </summary>
public static class MathUtils
{
    /// <summary>
    /// Equal within float precision (Mathf.Approximately).
    /// </summary>
    public static bool AreEquals(float a, float b)
    {
        return Mathf.Approximately(a, b);
    }

    /// <summary>
    /// Both ends included.
    /// </summary>
    public static bool IsInRange(float value, float min, float max)
    {
        return value >= min && value <= max;
    }

    /// <summary>
    /// Only zero is a multiple of zero.
    /// </summary>
    public static bool IsMultipleOf(int value, int divisor)
    {
        return divisor == 0 ? value == 0 : value % divisor == 0;
    }

    /// <summary>
    /// Maps value linearly from [fromMin, fromMax] to [toMin, toMax], e.g. 0.5 from 0..1 to -1..1
    /// gives 0. Values outside the range are not clamped.
    /// </summary>
    public static float Scale(float value, float fromMin, float fromMax, float toMin, float toMax)
    {
        return (value - fromMin) / (fromMax - fromMin) * (toMax - toMin) + toMin;
    }

    /// <summary>
    /// Drops the digits past the given number of decimals, towards zero: 1.239 with 2 gives 1.23.
    /// </summary>
    public static float Truncate(float value, int decimals)
    {
        double factor = Math.Pow(10, decimals);
        return (float)(Math.Truncate(value * factor) / factor);
    }

    /// <summary>
    /// The same angle in degrees within [0, 360).
    /// </summary>
    public static float To360Limit(float angle)
    {
        return Mathf.Repeat(angle, 360f);
    }

    /// <summary>
    /// Interpolates Euler angles component by component the short way round.
    /// </summary>
    public static Vector3 LerpRotation(Vector3 from, Vector3 to, float t)
    {
        return new Vector3(Mathf.LerpAngle(from.x, to.x, t), Mathf.LerpAngle(from.y, to.y, t), Mathf.LerpAngle(from.z, to.z, t));
    }

    /// <summary>
    /// Angle in degrees from a to b, with the sign of normal . (a x b) (as Vector3.SignedAngle): with
    /// the up vector as normal, a target to the right of forward gives a positive angle.
    /// </summary>
    public static float SignedAngleBetween(Vector3 a, Vector3 b, Vector3 normal)
    {
        return Vector3.SignedAngle(a, b, normal);
    }
}
