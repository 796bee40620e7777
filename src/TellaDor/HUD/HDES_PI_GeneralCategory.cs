/*
 * A descriptor with no members, set apart only by its type.
 */
using UnityEngine;

namespace TellaDor.HUD{
    public class HDES_PI_GeneralCategory : AbstractHComponentDescriptor {
    }
}
