/*
 * Attaches a lane number to an object that Unity forces to also carry a BoxCollider and a
 * RigidBodyObservable.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Zenject;

[RequireComponent(typeof(RigidBodyObservable))]
[RequireComponent(typeof(BoxCollider))]
public class DumperCallZoneDescriptor : MonoBehaviour {
    public int LaneID;
}
