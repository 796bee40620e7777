// Stand-in for Unity's UnityEngine.GeometryUtility: a camera's view frustum as six planes (from its real
// projection) and the box-in-frustum test; also the engine stand-in's helper turning a local box into a
// world box.
namespace UnityEngine
{
    public static class GeometryUtility
    {
        /// <summary>Left, right, bottom, top, near, far; normals point into the frustum.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Matrix4x4 m = camera.projectionMatrix * camera.WorldToCamera;
            Vector4 r0 = m.GetRow(0), r1 = m.GetRow(1), r2 = m.GetRow(2), r3 = m.GetRow(3);
            return new[] { ToPlane(r3 + r0), ToPlane(r3 - r0), ToPlane(r3 + r1), ToPlane(r3 - r1), ToPlane(r3 + r2), ToPlane(r3 - r2) };
        }

        private static Plane ToPlane(Vector4 p)
        {
            float length = new Vector3(p.x, p.y, p.z).magnitude;
            return new Plane(new Vector3(p.x, p.y, p.z), p.w / length);
        }

        /// <summary>False when the box lies wholly behind any of the planes.</summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (Plane p in planes)
            {
                Vector3 n = p.normal, c = bounds.center, e = bounds.extents;
                float reach = Mathf.Abs(n.x) * e.x + Mathf.Abs(n.y) * e.y + Mathf.Abs(n.z) * e.z;
                if (Vector3.Dot(n, c) + p.distance + reach < 0f) return false;
            }
            return true;
        }

        /// <summary>The world-axis box around a local box moved by the matrix.</summary>
        internal static Bounds TransformBounds(Matrix4x4 m, Bounds local)
        {
            Vector3 c = m.MultiplyPoint3x4(local.center), e = local.extents;
            var world = new Vector3(
                Mathf.Abs(m.m00) * e.x + Mathf.Abs(m.m01) * e.y + Mathf.Abs(m.m02) * e.z,
                Mathf.Abs(m.m10) * e.x + Mathf.Abs(m.m11) * e.y + Mathf.Abs(m.m12) * e.z,
                Mathf.Abs(m.m20) * e.x + Mathf.Abs(m.m21) * e.y + Mathf.Abs(m.m22) * e.z);
            return new Bounds(c, world * 2f);
        }
    }
}
