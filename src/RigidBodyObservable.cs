/*
 * Relays this object's physics trigger and collision callbacks to public delegate fields, so other
 * scripts can react without their own MonoBehaviour on this object. Each callback checks for a
 * subscriber first, so events with no handler are dropped.
 */
using UnityEngine;

public class RigidBodyObservable : MonoBehaviour {

    /// <summary>
    /// Trigger handlers also receive this GameObject, letting one handler serve several observables
    /// and tell them apart.
    /// </summary>
    public delegate void TTriggerEvent(Collider col, GameObject self);

    public TTriggerEvent OnTriggerEnterObserver;
    public TTriggerEvent OnTriggerExitObserver;
    public TTriggerEvent OnTriggerStayObserver;

    /// <summary>
    /// Collision handlers get only the Collision, which already describes both sides of the
    /// contact.
    /// </summary>
    public delegate void TCollisionEvent(Collision col);

    public TCollisionEvent OnCollisionEnterObserver;
    public TCollisionEvent OnCollisionExitObserver;
    public TCollisionEvent OnCollisionStayObserver;

    private void OnTriggerEnter(Collider col)
    {
        if (OnTriggerEnterObserver != null)
        {
            OnTriggerEnterObserver(col, gameObject);
        }
    }

    private void OnTriggerExit(Collider col)
    {
        if (OnTriggerExitObserver != null)
        {
            OnTriggerExitObserver(col, gameObject);
        }
    }

    private void OnTriggerStay(Collider col)
    {
        if (OnTriggerStayObserver != null)
        {
            OnTriggerStayObserver(col, gameObject);
        }
    }

    private void OnCollisionEnter(Collision col)
    {
        if (OnCollisionEnterObserver != null)
        {
            OnCollisionEnterObserver(col);
        }
    }

    private void OnCollisionExit(Collision col)
    {
        if (OnCollisionExitObserver != null)
        {
            OnCollisionExitObserver(col);
        }
    }

    private void OnCollisionStay(Collision col)
    {
        if (OnCollisionStayObserver != null)
        {
            OnCollisionStayObserver(col);
        }
    }

}
