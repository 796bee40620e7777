using UnityEngine;

/// <summary>
/// Checks the room a spawn point needs: a box of the given size, raised by the offset from the
/// point and turned with it, must touch no collider on the layer mask, and the ground must lie
/// within the distance tolerance of the point's height under each corner of the box.
/// </summary>
[ExecuteInEditMode]
public class ColliderFreeRoomVisualHelper : MonoBehaviour
{
    public Vector3 size;
    public Vector3 offset;
    public LayerMask layerMask;
    public LayerMask groundLayers;
    public float distanceTol;

    /// <summary>
    /// The colliders on the layer mask inside the box.
    /// </summary>
    public RaycastHit[] BoxCastAll()
    {
        return Physics.BoxCastAll(transform.position + transform.rotation * offset, size * 0.5f, transform.forward, transform.rotation, 0f, layerMask);
    }

    /// <summary>
    /// True when, under each of the box's four corners, the ground is found no farther than the
    /// tolerance above or below the point's height.
    /// </summary>
    public bool CheckCornerHit()
    {
        for (int x = -1; x <= 1; x += 2)
        {
            for (int z = -1; z <= 1; z += 2)
            {
                Vector3 corner = transform.position + transform.rotation * new Vector3(offset.x + x * size.x * 0.5f, 0f, offset.z + z * size.z * 0.5f);
                if (!Physics.Raycast(corner + Vector3.up * distanceTol, Vector3.down, 2f * distanceTol, groundLayers))
                    return false;
            }
        }
        return true;
    }
}
