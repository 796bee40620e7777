using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The doors of a vehicle model, each with the animator that opens and closes it; the moving door
/// leaves are the animator's children named "Door_0...".
/// </summary>
[DisallowMultipleComponent]
public class DoorsHandler : MonoBehaviour
{
    public List<DoorDescriptor> doorsDescritors = new List<DoorDescriptor>();

    [Serializable]
    public class DoorDescriptor
    {
        public Animator animator;
    }
}
