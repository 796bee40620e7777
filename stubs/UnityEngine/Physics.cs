// Stand-in for Unity's UnityEngine.Physics, RaycastHit, Collision and ContactPoint: there is no physics
// world. The ray, sphere and box casts test the world bounds of the live, enabled colliders on the masked
// layers (not wheel colliders; a collider the ray starts inside is not hit, as in Unity); nearest hits
// first. Collisions are plain data that the code or a test hands to the OnCollision* messages.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        static Physics()
        {
            UnityPlayer.Resetting += () => gravity = new Vector3(0f, -9.81f, 0f);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Cast(origin, direction, 0f, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal).Count > 0;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Raycast(origin, direction, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask,
            QueryTriggerInteraction queryTriggerInteraction)
        {
            List<RaycastHit> hits = Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        /// <summary>Fills results with the nearest hits (as many as fit); returns their number.</summary>
        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance, int layerMask,
            QueryTriggerInteraction queryTriggerInteraction)
        {
            List<RaycastHit> hits = Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction);
            int n = System.Math.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, n);
            return n;
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask) =>
            Cast(origin, direction, radius, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal).ToArray();

        /// <summary>
        /// The box swept along the direction against the colliders' world bounds (each widened by the
        /// box's own axis-aligned bounds); as in Unity, colliders the box overlaps at the start are hit
        /// at distance 0.
        /// </summary>
        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation,
            float maxDistance, int layerMask)
        {
            Vector3 extents = Vector3.zero;
            foreach (Vector3 axis in new[] { Vector3.right * halfExtents.x, Vector3.up * halfExtents.y, Vector3.forward * halfExtents.z })
            {
                Vector3 a = orientation * axis;
                extents += new Vector3(Mathf.Abs(a.x), Mathf.Abs(a.y), Mathf.Abs(a.z));
            }
            Vector3 dir = direction.sqrMagnitude == 0f ? Vector3.zero : direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (Object o in Object.FindLive(typeof(Collider), false))
            {
                var c = (Collider)o;
                if (!c.enabled || c is WheelCollider || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                b.Expand(extents * 2f);
                if (b.Contains(center))
                    hits.Add(new RaycastHit { collider = c, distance = 0f, point = center, normal = -dir });
                else if (dir != Vector3.zero && Enter(b, center, dir, out float distance, out Vector3 normal) && distance <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = distance, point = center + dir * distance, normal = normal });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        /// <summary>The ray (grown by radius: each box is widened by it) against the colliders' world bounds.</summary>
        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask,
            QueryTriggerInteraction query)
        {
            var hits = new List<RaycastHit>();
            if (direction.sqrMagnitude == 0f) return hits;
            Vector3 dir = direction.normalized;
            foreach (Object o in Object.FindLive(typeof(Collider), false))
            {
                var c = (Collider)o;
                if (!c.enabled || c is WheelCollider || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.isTrigger && query == QueryTriggerInteraction.Ignore) continue;
                Bounds b = c.bounds;
                b.Expand(radius * 2f);
                if (!Enter(b, origin, dir, out float distance, out Vector3 normal) || distance > maxDistance) continue;
                hits.Add(new RaycastHit { collider = c, distance = distance, point = origin + dir * distance, normal = normal });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        /// <summary>Slab test: where the ray enters the box from outside, and the normal of the face it enters by.</summary>
        private static bool Enter(Bounds b, Vector3 origin, Vector3 dir, out float enter, out Vector3 normal)
        {
            enter = float.NegativeInfinity;
            normal = Vector3.zero;
            float exit = float.PositiveInfinity;
            Vector3 min = b.min, max = b.max;
            for (int axis = 0; axis < 3; axis++)
            {
                if (dir[axis] == 0f)
                {
                    if (origin[axis] < min[axis] || origin[axis] > max[axis]) return false;
                    continue;
                }
                float t0 = (min[axis] - origin[axis]) / dir[axis], t1 = (max[axis] - origin[axis]) / dir[axis];
                if (t0 > t1) (t0, t1) = (t1, t0);
                if (t0 > enter)
                {
                    enter = t0;
                    normal = Vector3.zero;
                    normal[axis] = dir[axis] > 0f ? -1f : 1f;
                }
                exit = System.Math.Min(exit, t1);
            }
            return enter >= 0f && enter <= exit;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }

    /// <summary>Stand-in: the collider hit and the contacts are settable, so a test can describe a collision.</summary>
    public class Collision
    {
        public Collider collider { get; set; }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public struct ContactPoint
    {
        public Vector3 normal { get; set; }
        public float separation { get; set; }
    }
}
