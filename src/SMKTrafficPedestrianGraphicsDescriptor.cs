/*
 * Spawns a randomly chosen pedestrian model through the spawn service and attaches it under this
 * object. CreateRandomPedestrian picks the model and stores the caller's callback.
 * OnPedestrianLoaded then parents the spawned object at the local origin and hands it to that
 * callback.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using Zenject;

public class SMKTrafficPedestrianGraphicsDescriptor : SMKBehaviour
{
    [SerializeField]
    private List<GameObject> _pedestrianMeshes;

    [Inject]
    private ISpawnService _spawnService;

    Action<GameObject> onPedestrianSpawn;

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so any index from 0 to Count-1 can be
    /// chosen; a null or empty list gives null.
    /// </summary>
    public GameObject SelectRandomMesh()
    {
        if (_pedestrianMeshes != null && _pedestrianMeshes.Count > 0)
        {
            GameObject randomPedestrianMesh = _pedestrianMeshes[UnityEngine.Random.Range(0, _pedestrianMeshes.Count)];
            return randomPedestrianMesh;
        }

        return null;
    }

    public void CreateRandomPedestrian(Action<GameObject> onPedestrianSpawn)
    {
        GameObject randomPedestrianMesh = SelectRandomMesh();
        // One field holds the callback, so a load that finishes after a later call reports to that
        // later callback. With no meshes the callback is stored but never called.
        this.onPedestrianSpawn = onPedestrianSpawn;
        
        if(randomPedestrianMesh != null)
        {
            _spawnService.NetSpawn(randomPedestrianMesh, OnPedestrianLoaded);
        }
    }

    public override void SMKOnDisable()
    {

    }

    private void OnPedestrianLoaded(GameObject pedestrian)
    {
        if(pedestrian != null)
        {
            pedestrian.transform.parent = gameObject.transform;
            pedestrian.transform.localPosition = Vector3.zero;
            pedestrian.transform.localRotation = Quaternion.identity;

            onPedestrianSpawn(pedestrian);
        }
    }
}
