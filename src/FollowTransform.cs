/*
 * Copies a target's position plus Offset, and another transform's rotation times an Euler offset,
 * onto this object. OnFixedUpdate chooses the loop that does the copying: FixedUpdate when it is
 * true, Update when it is false, so the copy never runs in both loops. Local switches both copies
 * to local-space values. Nothing moves or turns while m_FollowObject is null, even if
 * m_RotationObject is set.
 */
using UnityEngine;

public class FollowTransform : MonoBehaviour
{
    public Transform m_FollowObject;
    public Transform m_RotationObject;

    public Vector3 Offset;
    public Vector3 OffsetRotation;
    public bool Local;
    public bool Movement = true;
    public bool Rotation = true;
    public bool OnFixedUpdate = true;
    
    void Update () {
        // Runs only when OnFixedUpdate is off; FixedUpdate has the same body for the other case.
        if(m_FollowObject != null && ! OnFixedUpdate){
            if(Movement)
            {
                if(Local)
                {
                    transform.localPosition = m_FollowObject.localPosition + Offset;
                } else {
                    transform.position = m_FollowObject.position + Offset;
                }
            }
            if(Rotation && m_RotationObject != null)
            {
                if(Local)
                {
                    // The Euler offset is applied after the source rotation, so it turns in the
                    // source's own frame; for example, OffsetRotation (0,90,0) adds a 90 degree
                    // turn about the source's up axis.
                    transform.localRotation = m_RotationObject.localRotation * Quaternion.Euler(OffsetRotation);
                }
                else {
                    transform.rotation = m_RotationObject.rotation * Quaternion.Euler(OffsetRotation);
                }
            }
        }
    }

    void FixedUpdate()
    {
        // Physics-step version that runs only when OnFixedUpdate is on.
        if(m_FollowObject != null && OnFixedUpdate){
            if(Movement)
            {
                 if(Local)
                {
                    transform.localPosition = m_FollowObject.localPosition + Offset;
                } else {
                    transform.position = m_FollowObject.position + Offset;
                }
            }
            if(Rotation && m_RotationObject != null)
            {
                if(Local)
                {
                    transform.localRotation = m_RotationObject.localRotation * Quaternion.Euler(OffsetRotation);
                }
                else {
                    transform.rotation = m_RotationObject.rotation * Quaternion.Euler(OffsetRotation);
                }
            }
        }
    }
}
