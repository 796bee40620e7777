/*
 * Draws editor gizmos at the object's pivot: a ray along each local axis, coloured and scaled by
 * its own Drawer, plus a solid or wire sphere at the centre.
 */
using UnityEngine;

public class PivotDrawer : MonoBehaviour
{
    public bool solid;
    public Drawer center;
    public Drawer x;
    public Drawer y;
    public Drawer z;

    public void OnDrawGizmos()
    {
        // Gizmos.color is shared state, so it is set before each draw call.
        Gizmos.color = x.color;
        Gizmos.DrawRay(transform.position, transform.right * x.size);

        Gizmos.color = y.color;
        Gizmos.DrawRay(transform.position, transform.up * y.size);

        Gizmos.color = z.color;
        Gizmos.DrawRay(transform.position, transform.forward * z.size);

        Gizmos.color = center.color;
        if (solid)
        { Gizmos.DrawSphere(transform.position, center.size); }
        else
        { Gizmos.DrawWireSphere(transform.position, center.size); }
    }


    /// <summary>
    /// Settings for one gizmo; size is the ray length or the sphere radius in world units.
    /// </summary>
    [System.Serializable]
    public class Drawer
    {
        public float size = 1.0f;
        public Color color = Color.white;
    }
}
