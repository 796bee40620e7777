/*
 * Declares an empty MonoBehaviour in the replay namespace, with no fields or methods.
 */
using UnityEngine;

namespace TellaDor.Services.Replay {
    public class ReplayServicesDescriptor : MonoBehaviour {
    }
}
