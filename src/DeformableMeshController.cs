/*
 * Finds every DeformableMeshZone in the scene, injects its dependencies through the given
 * container and initializes it. Server mode also creates and starts one LOD controller per zone.
 * Client mode calls InitZone with true and creates no LOD controllers. Dispose empties the list
 * and releases it, so DeformableMeshZones returns null afterwards.
 */
using UnityEngine;
using System;
using Zenject;
using TellaDor.Services;
using System.Linq;
using System.Collections.Generic;
using Assets.tellador.platform.DeformableMeshes;

public class DeformableMeshController : MonoBehaviour, IDisposable
{
    [SerializeField]
    private List<DeformableMeshZone> _deformableMeshZones;

    public List<DeformableMeshZone> DeformableMeshZones
    {
        get
        {
            return _deformableMeshZones;
        }
    }

    public void InitializeInServerMode(DiContainer container, DeformableMeshLODFactory lodFactory)
    {
        // The serialized list is overwritten by a scene search, so zones assigned in the inspector
        // are replaced by whatever the search finds.
        _deformableMeshZones = FindObjectsOfType<DeformableMeshZone>().ToList();
        if (ObjectUtil.IsNotNull(_deformableMeshZones) && _deformableMeshZones.Count > 0)
        {
            for (int i = 0; i < _deformableMeshZones.Count; i++)
            {
                // Injection comes before InitZone so the zone's injected members are set before it
                // initializes.
                container.Inject(_deformableMeshZones[i]);
                //Iniciar el controlador de malla deformable.
                _deformableMeshZones[i].InitZone(false);
                DeformableMeshLODController defMeshLodCtrlr = lodFactory.Create(_deformableMeshZones[i]);
                defMeshLodCtrlr.InitLOD();
            }
        }
    }

    public void InitializeInClientMode(DiContainer container, DeformableMeshLODFactory lodFactory)
    {
        _deformableMeshZones = FindObjectsOfType<DeformableMeshZone>().ToList();
        if (ObjectUtil.IsNotNull(_deformableMeshZones) && _deformableMeshZones.Count > 0)
        {
            for (int i = 0; i < _deformableMeshZones.Count; i++)
            {
                container.Inject(_deformableMeshZones[i]);
                //Iniciar el controlador de malla deformable.
                _deformableMeshZones[i].InitZone(true);
            }
        }
    }

    public void Dispose()
    {
        _deformableMeshZones.Clear();
        _deformableMeshZones = null;
    }
}
