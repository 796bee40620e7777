/*
 * Turns the GameObject into a trigger volume that reports nearby objects as sight stimuli.
 * OnEnable finds or adds a SphereCollider and a Rigidbody and configures them. An entering
 * collider whose layer passes the layerMask test is added to the consciousness, and an exiting
 * collider has a sight stimulus matched by its transform removed.
 */
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Awareness
{
    public class ColliderAwareness : AwarenessBase
    {
        private Rigidbody rb;
        private SphereCollider sphereCollider;

        public LayerMask layerMask;

        public float radius = 5;

        private void OnEnable()
        {
            sphereCollider = GetComponent<SphereCollider>();
            rb = GetComponent<Rigidbody>();

            if (ObjectUtil.IsNull(sphereCollider))
            {
                sphereCollider = gameObject.AddComponent<SphereCollider>();
            }

            if (ObjectUtil.IsNull(rb))
            {
                rb = gameObject.AddComponent<Rigidbody>();
            }

            // The radius is copied only in OnEnable, so a later change to radius applies on the
            // next enable. The kinematic, gravity-free Rigidbody lets trigger events fire without
            // physics moving the object.
            sphereCollider.radius = radius;
            sphereCollider.isTrigger = true;
            rb.isKinematic = true;
            rb.useGravity = false;
        }

        public void OnTriggerEnter(Collider other)
        {
            int objectLayer = other.gameObject.layer;
            bool isObjectInLayerMask = LayerMaskExtensions.IsLayerInLayerMask(layerMask, objectLayer);
            if (isObjectInLayerMask)
            {
                consciousness.AddStimulus(new SightStimulus(other.transform, this));
            }
        }

        public void OnTriggerExit(Collider other)
        {
            consciousness.RemoveStimulusBySource(Stimulus.StimulusBase.Type.Sight, other.transform);
        }
    }
}
