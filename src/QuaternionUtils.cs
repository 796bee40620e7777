/*
 * Computes asin(2(xy + zw)) from the quaternion's components, which gives an angle in radians
 * between −π/2 and π/2 for a unit quaternion.
 */
using UnityEngine;

public static class QuaternionUtils
{
    public static float GetRoll(Quaternion q)
    {
        return Mathf.Asin(2 * q.x * q.y + 2 * q.z * q.w);
    }
}
