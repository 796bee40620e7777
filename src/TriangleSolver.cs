/*
 * Finds the third corner C of a triangle from corners A and B and the lengths a (from A to C) and
 * b (from B to C), and reports the interior angles in radians. Update builds a frame at A whose z
 * axis points toward B and whose y axis follows worldUp. It places C in that frame with the law of
 * cosines, then maps C back to world space. The sign passed to the constructor picks which side of
 * AB the point lands on.
 */
using UnityEngine;

public class TriangleSolver
{
    private readonly float sign;
    private Vector3 pointA;
    private Vector3 pointB;
    private Vector3 worldPointC;
    private Vector3 localPointC;
    private Vector3 dir;
    private float a;
    private float b;
    private float d;
    private float alpha;
    private float beta;
    private float gamma;
    Matrix4x4 m;
    Vector3 up = Vector3.up;

    public TriangleSolver(int sign)
    {
        // Mathf.Sign returns 1 for 0, so only negative arguments flip the side.
        this.sign = Mathf.Sign(sign);
    }

    public Vector3 PointC { get { return worldPointC; } }
    public Vector3 Dir { get { return dir; } }
    public float Alpha { get { return alpha; } }
    public float Beta { get { return beta; } }
    public float Gamma { get { return gamma; } }

    public void Update(Vector3 pointA, float aLength, Vector3 pointB, float bLength, Vector3 worldUp)
    {
        this.pointA = pointA;
        this.pointB = pointB;
        this.a = aLength;
        this.b = bLength;
        this.up = worldUp;

        Update();
    }

    private void Update()
    {
        dir = pointB - pointA;
        d = dir.magnitude;
        // Quaternion.LookRotation keeps the frame's y axis in the plane of dir and up, so C lies
        // in that plane.
        m = Matrix4x4.TRS(pointA, Quaternion.LookRotation(dir, up), Vector3.one);

        // Angles of the triangle
        alpha = Angle(a, d, b);
        beta = Angle(b, d, a);
        // The interior angles sum to π.
        gamma = Mathf.PI - alpha - beta;

        // C point local coords.
        // 'a' is hypotenuse, so 
        // we use cossine to alpha angle
        localPointC.z = Mathf.Cos(alpha) * a;
        // Y coord is a line which 
        // perpendicular to A-B line
        localPointC.y = sign * Mathf.Sin(alpha) * a;

        // C point in global coord sys
        worldPointC = m.MultiplyPoint3x4(localPointC);
    }

    /// <summary>
    /// Law of cosines for the angle between the two adjacent sides. If the lengths cannot form a
    /// triangle, the argument leaves −1..1 and Mathf.Acos returns NaN. Example: sides 2, 2, 2 give
    /// acos(0.5) = π/3.
    /// </summary>
    float Angle(float adjacent1, float adjacent2, float opposite)
    {
        return Mathf.Acos((adjacent1 * adjacent1 + adjacent2 * adjacent2 - opposite * opposite) / (2 * adjacent1 * adjacent2));
    }
}
