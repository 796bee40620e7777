/*
 * Empty MonoBehaviour base for descriptors, with no behaviour of its own.
 */
using UnityEngine;

namespace TellaDor.HUD.Descriptors {
    public class HBaseDescriptor:MonoBehaviour {
    }
}
