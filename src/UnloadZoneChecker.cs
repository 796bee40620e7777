/*
 * Turns trigger contacts with colliders carrying an UnloadZoneContainer into enter and exit
 * events; both events start with an empty handler, so they can be raised without a null check.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class UnloadZoneChecker : MonoBehaviour
{
    public delegate void ZoneChange(UnloadZoneContainer _unloadZone);
    public event ZoneChange OnZoneEnter = (UnloadZoneContainer a) => {};
    public event ZoneChange OnZoneExit = (UnloadZoneContainer a) => {};

    void OnTriggerEnter(Collider col)
    {
        var unloadZone = col.GetComponent<UnloadZoneContainer>();

        if(ObjectUtil.IsNotNull(unloadZone)) OnZoneEnter(unloadZone);
    }

    void OnTriggerExit(Collider col)
    {
        var unloadZone = col.GetComponent<UnloadZoneContainer>();

        if(ObjectUtil.IsNotNull(unloadZone)) OnZoneExit(unloadZone);
    }
}
