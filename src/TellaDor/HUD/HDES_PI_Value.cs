/*
 * Input trigger settings: a Rewired action id picked in the Inspector from RewiredActions, and a
 * float pressedTime.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD{
    public class HDES_PI_Value : AbstractHComponentDescriptor {

        [ActionIdProperty(typeof(RewiredActions))]
        public int actionId;
        public float pressedTime;
    }
}
