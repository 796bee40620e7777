using UnityEngine;

/// <summary>
/// custon simple debug script to show the drag force application direction and relative position to the effect domain centroid
/// </summary>
public class WindTunnel : MonoBehaviour {

    public Transform effectParent;
    public ParticleSystem particles;

    public DragForceManager dragManager;
    public BaseDragForce dragTarget;
    public Vector3 offset;

    void Update() {
        // the effect is hidden while there is no flow or the target is occluded.
        if (!dragManager.HasVelocity) {
            effectParent.gameObject.SetActive(false);
            return;
        }

        if (dragTarget.HasOcclusion) {
            effectParent.gameObject.SetActive(false);
            return;
        }
        else {
            effectParent.gameObject.SetActive(true);
        }

        var shape = particles.shape;
        Vector3 size = Vector3.one;
        // only the box x extent follows the drag area; y and z stay 1.
        size.x = dragTarget.Area;
        shape.box = size;

        transform.forward = dragManager.Direction;
        // offset is given in the manager's local space.
        Vector3 of = dragManager.transform.TransformDirection(offset);
        transform.position = dragTarget.WorldCentroid + of;
    }

}
