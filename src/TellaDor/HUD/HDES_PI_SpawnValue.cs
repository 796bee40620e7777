/*
 * Spawn point index for one button, which starts at 1 in new components.
 */
using UnityEngine;

namespace TellaDor.HUD{
    public class HDES_PI_SpawnValue : AbstractHComponentDescriptor {
        public int SpawnPointIndex = 1;
    }
}
