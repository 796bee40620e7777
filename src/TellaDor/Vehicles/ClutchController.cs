/*
 * Clutch states and an event delegate that also passes the raw clutch value.
 */
using UnityEngine;

namespace TellaDor.Vehicles {
    public enum CLUTCH_STATE { ENGAGE, DISENGAGE, TRANSITIONING }
    public delegate void ClutchState(CLUTCH_STATE clutchState, float rawValue);
}
