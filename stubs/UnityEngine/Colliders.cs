// Stand-in for Unity's UnityEngine.Collider kinds, WheelHit and PhysicMaterial: no physics runs. A
// collider's shape settings are plain data; its world bounds are computed from its shape and transform
// (used by Physics' queries and the callers); a wheel collider's torques and angles are data and it
// reports no ground contact.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial sharedMaterial;

        /// <summary>The rigidbody on this object or the nearest parent.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        /// <summary>World-axis box around the shape.</summary>
        public Bounds bounds => GeometryUtility.TransformBounds(transform.localToWorldMatrix, LocalBounds);

        internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds LocalBounds => new Bounds(center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Bounds LocalBounds => new Bounds(center, Vector3.one * (radius * 2f));
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        internal override Bounds LocalBounds => sharedMesh == null ? base.LocalBounds : sharedMesh.bounds;
    }

    public class WheelCollider : Collider
    {
        public float radius = 0.5f;
        public float suspensionDistance = 0.3f;
        public float steerAngle;

        /// <summary>Nothing turns the wheel.</summary>
        public float rpm => 0f;

        internal override Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.one * (radius * 2f));

        /// <summary>No physics world: the wheel touches no ground.</summary>
        public bool GetGroundHit(out WheelHit hit)
        {
            hit = default(WheelHit);
            return false;
        }
    }

    public struct WheelHit
    {
        public Vector3 point { get; set; }
    }

    public class PhysicMaterial : Object
    {
    }
}
