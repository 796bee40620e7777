/*
 * One fuel needle, where Needle resolves to the type nested in the base descriptor.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class HDES_BP_Gasoline : AbstractHComponentDescriptor
    {

        public Needle FuelNeedle;
    }
}
