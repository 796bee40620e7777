// Stand-in for the sound engine's listener component (AkAudioListener), added to cameras: a marker
// component, nothing is heard.
using UnityEngine;

public class AkAudioListener : MonoBehaviour
{
}
