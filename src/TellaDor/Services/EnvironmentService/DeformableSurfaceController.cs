/*
 * Tracks which deformable water surfaces lie under a cast point and supplies height offsets from
 * them. A coroutine started by InitEnabledDeformableSurfaces sphere-casts downward every 0.1
 * seconds, disables the surfaces from the previous pass and enables those just hit, and records
 * every surface it enables in ModifiedSurfaces until it is removed. GetCollisionOffset raycasts
 * down from any point and caches the lookup from collider to surface. The FlattenOffsetMap
 * overloads pass a flatten value to one surface after two frames or to a whole list at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public class DeformableSurfaceController
    {
        private ICoroutineService _coroutineService;
        private Transform _surfaceCastPosition;
        private LayerMask _layerMask;
        private List<DeformableSurface> _activedSurface = new List<DeformableSurface>();
        private List<DeformableSurface> _modifiedSurfaces = new List<DeformableSurface>();
        private Dictionary<Collider, DeformableSurface> _correspondency;
        private bool _initializeEnables;
        
        public List<DeformableSurface> ModifiedSurfaces =>_modifiedSurfaces; 

        internal DeformableSurfaceController(ICoroutineService coroutineService, Transform surfaceCastPosition)
        {
            this._coroutineService = coroutineService;
            _surfaceCastPosition = surfaceCastPosition;
            // Mask holding only the layer named Water, so both casts ignore every other layer.
            _layerMask = 1 << LayerMask.NameToLayer("Water");
            _correspondency = new Dictionary<Collider, DeformableSurface>();
        }
        
        public void InitEnabledDeformableSurfaces()
        {
            _coroutineService.StartCoroutine(this, DeformableSurfaceHits());
        }
        
        private System.Collections.Generic.IEnumerator<float> DeformableSurfaceHits()
        {
            while (true)
            {
                ActiveDeformableSurface(CastDeformableSurfaces());
                yield return CoroutineUtils.WaitForSeconds( 0.1f);
            }
        }

        private List<DeformableSurface> CastDeformableSurfaces()
        {
            // A null result, not an empty list, means there is no cast origin, and
            // ActiveDeformableSurface then leaves the current surfaces as they are.
            if(ObjectUtil.IsNull(_surfaceCastPosition))
                return null;

            List<RaycastHit> hits = new List<RaycastHit>();
            List<DeformableSurface> deformableSurfaces = new List<DeformableSurface>();
            // A sphere of radius 4 swept 8 units straight down, so hits can lie up to 12 units
            // below the origin and 4 units to the side.
            hits.AddRange(Physics.SphereCastAll(_surfaceCastPosition.position, 4, -Vector3.up, 8f, _layerMask));

            foreach (var hit in hits)
            {
                // Skips a Water collider that has no DeformableSurface.
                var surface = hit.collider.gameObject.GetComponent<DeformableSurface>();
                if (surface)
                    deformableSurfaces.Add(surface);
            }

            return deformableSurfaces;
        }

        private void ActiveDeformableSurface(List<DeformableSurface> deformableSurfaces)
        {
            if(ObjectUtil.IsNull(deformableSurfaces))
                return;

            // Surfaces from the previous pass are disabled first and the new ones enabled below,
            // so a surface still under the origin ends the pass enabled and one left behind stays
            // disabled.
            foreach (var surface in _activedSurface)
                surface.DeformEnabled = false;
            
            _activedSurface.Clear();
            _activedSurface.AddRange(deformableSurfaces);

            // An empty hit list stops here, leaving every surface disabled.
            if (ObjectUtil.IsNull(_activedSurface) || !_activedSurface.Any())
                return;

            foreach (var surface in deformableSurfaces)
            {
                surface.DeformEnabled = true;

                // Each surface is stored once across all passes and leaves only through
                // RemoveSurfaceInList or Finalize.
                if(_modifiedSurfaces.Contains(surface))
                    continue;
                _modifiedSurfaces.Add(surface);
            }
        }

        public float GetCollisionOffset(Vector3 point)
        {
            // The offset is 0 when no Water collider lies within 100 units below the point, or
            // when the collider hit has no DeformableSurface.
            if (!Physics.Raycast(point, -Vector3.up, out RaycastHit hit, 100, _layerMask))
                return 0;
            
            // The lookup is cached per collider, including colliders without a surface, so later
            // rays hitting the same collider skip GetComponent.
            if (!_correspondency.TryGetValue(hit.collider, out var deformable))
            {
                deformable = hit.collider.GetComponent<DeformableSurface>();
                _correspondency.Add(hit.collider, deformable);
            }

            if (!deformable)
                return 0;

            return deformable.GetCollisionOffset(hit.point);
        }

        public System.Collections.Generic.IEnumerator<float> FlattenOffsetMap(float flattenValue, DeformableSurface ds)
        {
            yield return CoroutineUtils.WaitForTheNextFrame();
            yield return CoroutineUtils.WaitForTheNextFrame();
            
            // The surface is checked only after the two-frame wait, so one destroyed in the
            // meantime is skipped.
            if (ds)
            {
                ds.FlattenOffsetMap(flattenValue);
            }
        }
        
        public void FlattenOffsetMap(float flattenValue, List<DeformableSurface> ds)
        {
            if (ObjectUtil.IsNotNull(ds) && ds.Count > 0)
            {
                for (int i = 0; i < ds.Count; i++)
                {
                    ds[i].FlattenOffsetMap(flattenValue);
                }
            }
        }

        public void RemoveSurfaceInList(DeformableSurface deformableSurface)
        {
            _modifiedSurfaces.Remove(deformableSurface);
        }

        public void Finalize()
        {
            _coroutineService.StopCoroutine(this, DeformableSurfaceHits());
            _correspondency.Clear();
            _correspondency = null;
            _modifiedSurfaces.Clear();
            _modifiedSurfaces = null;
        }
    }
}
