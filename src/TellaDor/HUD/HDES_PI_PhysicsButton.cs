/*
 * A physics flag that is true by default in new components.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD{
    public class HDES_PI_PhysicsButton : AbstractHComponentDescriptor {
        public bool activatePhysics = true;
    }
}
