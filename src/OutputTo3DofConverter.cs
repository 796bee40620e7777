/*
 * Converts between vehicle-space values in -1..1 and the 0..1 units used by the 3-DOF platform.
 * Each axis is rescaled through MathUtils.Scale. The acceleration axes are reordered, with vehicle
 * z going to platform x, x to y, and y to z. Vehicle z is negated on the way in and again on the
 * way out, so ToVehicleAcceleration undoes To3DofAcceleration.
 */
using UnityEngine;

public class OutputTo3DofConverter {
    public static Vector3 To3DofAcceleration(Vector3 acceleration) {
        return new Vector3(
            MathUtils.Scale(-1 * acceleration.z, -1.0f, 1.0f, 0.0f, 1.0f), // x
            MathUtils.Scale(acceleration.x, -1.0f, 1.0f, 0.0f, 1.0f), // y
            MathUtils.Scale(acceleration.y, -1.0f, 1.0f, 0.0f, 1.0f)); // z
    }


    public static Vector2 To3DofPitch(Vector2 rotation) {
        // Both components are rescaled independently. For example, (0, -1) becomes (0.5, 0).
        rotation.x = MathUtils.Scale(rotation.x, -1.0f, 1.0f, 0.0f, 1.0f);
        rotation.y = MathUtils.Scale(rotation.y, -1.0f, 1.0f, 0.0f, 1.0f);
        return rotation;
    }

    public static float To3DofPitch(float pitch) {
        return MathUtils.Scale(pitch, -1.0f, 1.0f, 0.0f, 1.0f);
    }

    /// <summary>
    /// Inverse of To3DofAcceleration. For example, dof y = 0.75 gives vehicle x = 0.5.
    /// </summary>
    public static Vector3 ToVehicleAcceleration(Vector3 dofAcceleration) {        
        return new Vector3(
            MathUtils.Scale(dofAcceleration.y, 0.0f, 1.0f, -1f, 1f), // x 
            MathUtils.Scale(dofAcceleration.z, 0.0f, 1.0f, -1f, 1f), // y
            -1*MathUtils.Scale(dofAcceleration.x, 0.0f, 1.0f, -1f, 1f)); // z
    }
}
