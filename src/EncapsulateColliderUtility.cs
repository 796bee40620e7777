/*
 * Builds an axis-aligned box around all colliders under a GameObject and can turn it into a
 * BoxCollider. Each box starts at zero size at the object's world position and grows by each child
 * collider's world bounds, so that position always lies inside the result. MakeBounds and
 * MakeBoundsCollider write to the shared _bounds field, which ResetBound zeroes.
 * AddChildBoundsCollider works on a local box and leaves trigger colliders out.
 */
using UnityEngine;

public class EncapsulateColliderUtility : MonoBehaviour
{
    private Bounds _bounds = new Bounds(Vector3.one, Vector3.one);

    private void Start()
    {
    }

    public void MakeBoundsCollider(GameObject go)
    {
        var cols = go.GetComponentsInChildren<Collider>();
        _bounds.center = go.transform.position;
        _bounds.size = Vector3.zero;
        foreach (var col in cols) _bounds.Encapsulate(col.bounds);
        var boundingBoxCollider = go.AddComponent<BoxCollider>();
        // BoxCollider.center is in local space, so the world-space center is converted through
        // go's transform; size is copied unchanged.
        boundingBoxCollider.center = go.transform.InverseTransformPoint(_bounds.center);
        boundingBoxCollider.size = _bounds.size;
        Debug.Log(_bounds.center + " " + _bounds.size);
    }

    public void AddChildBoundsCollider(GameObject go, bool isTrigger)
    {
        var cols = go.GetComponentsInChildren<Collider>();
        var bounds = new Bounds(Vector3.zero, Vector3.zero);
        bounds.center = go.transform.position;
        bounds.size = Vector3.zero;
        foreach (var col in cols) if (!col.isTrigger) bounds.Encapsulate(col.bounds);
        // The collider is added to this utility's own GameObject, not to go.
        var boundingBoxCollider = gameObject.AddComponent<BoxCollider>();
        boundingBoxCollider.center = go.transform.InverseTransformPoint(bounds.center);
        boundingBoxCollider.size = bounds.size;
        boundingBoxCollider.isTrigger = isTrigger;
    }

    public void MakeBounds(GameObject go)
    {
        var cols = go.GetComponentsInChildren<Collider>();
        _bounds.center = go.transform.position;
        _bounds.size = Vector3.zero;
        foreach (var col in cols) _bounds.Encapsulate(col.bounds);
    }

    public void ResetBound()
    {
        _bounds.center = Vector3.zero;
        _bounds.size = Vector3.zero;
    }
}
