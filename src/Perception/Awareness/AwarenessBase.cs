/*
 * Exposes this object's transform position, forward and up axes through IAwareness, and on Awake
 * finds a ConsciousnessController on this object or a parent.
 */
using UnityEngine;

namespace Perception.Awareness
{
    public class AwarenessBase : MonoBehaviour, IAwareness
    {
        protected ConsciousnessController consciousness;

        public Vector3 Position => transform.position;
        public Vector3 Forward => transform.forward;
        public Vector3 Up => transform.up;

        void Awake ()
        {
            consciousness = GetComponentInParent<ConsciousnessController>();
        }
    }
}
