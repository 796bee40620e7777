using UnityEngine;

/// <summary>
/// A surface on the "Water" layer that a vehicle can sink into. While DeformEnabled is set the
/// surface takes deformation; GetCollisionOffset tells how far below the surface the contact
/// is, and FlattenOffsetMap levels the whole surface to one offset.
/// </summary>
public class DeformableSurface : MonoBehaviour
{
    [SerializeField]
    private float _offset;

    public bool DeformEnabled { get; set; }

    public float GetCollisionOffset(Vector3 point)
    {
        return _offset;
    }

    public void FlattenOffsetMap(float flattenValue)
    {
        _offset = flattenValue;
    }
}
