/*
 * Base for perception controllers, giving OnTunnel an empty default that subclasses may override.
 */
using UnityEngine;

namespace Perception
{
    public abstract class BasePerceptionController : MonoBehaviour
    {
        public virtual void OnTunnel()
        {
        }
    }
}
