/*
 * ScriptableObject asset listing the audio prefabs that VehicleSoundsFactory instantiates.
 */
using UnityEngine;

public class VehicleSounds: ScriptableObject
{
    [SerializeField]
    private GameObject[] _audioPieces = null;

    public GameObject[] audioPieces { get { return _audioPieces; } }
}
