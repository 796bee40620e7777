/*
 * One RPM needle, using the Needle type nested in the base descriptor.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class HDES_BP_RPM : AbstractHComponentDescriptor
    {

        public Needle RPMNeedle;
    }
}
