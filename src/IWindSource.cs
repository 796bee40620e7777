/*
 * Declares how game objects register with and unregister from a wind source.
 */
using UnityEngine;

public interface IWindSource
{
    void RegisterObject(GameObject go);
    void UnregisterObject(GameObject go);
}
