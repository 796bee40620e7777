using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// Keeps the camera pivots of the scene by source (this station's vehicle and scene, or the
    /// remote vehicle) and steps each camera (PI, PO) through the pivots of a type, wrapping
    /// around. Each camera has its own position per source and type.
    /// </summary>
    public class PivotHandler
    {
        private readonly Dictionary<PIVOT_SOURCE, List<Pivot>> _pivots = new Dictionary<PIVOT_SOURCE, List<Pivot>>()
        {
            { PIVOT_SOURCE.LOCAL, new List<Pivot>() },
            { PIVOT_SOURCE.REMOTE, new List<Pivot>() }
        };

        private readonly Dictionary<string, int> _currentIndexes = new Dictionary<string, int>();

        /// <summary>
        /// Adds the pivots under root that are not known yet.
        /// </summary>
        public void AddPivots(GameObject root, PIVOT_SOURCE source)
        {
            foreach (Pivot pivot in root.GetComponentsInChildren<Pivot>())
            {
                AddPivot(pivot, source);
            }
        }

        public void AddPivot(Pivot pivot, PIVOT_SOURCE source)
        {
            if (!_pivots[source].Contains(pivot))
                _pivots[source].Add(pivot);
        }

        /// <summary>
        /// pivots[0] is the PI camera's next pivot and pivots[1] the PO camera's; a camera not in
        /// applyOnCamera, or with no pivot of that type, gets null.
        /// </summary>
        public void NextPivot(PIVOT_SOURCE source, PIVOT_TYPE type, APPLY_ON_CAMERA applyOnCamera, out List<Pivot> pivots)
        {
            pivots = new List<Pivot>() { null, null };
            if (applyOnCamera == APPLY_ON_CAMERA.PI_CAMERA || applyOnCamera == APPLY_ON_CAMERA.BOTH)
                pivots[0] = NextPivot(source, type, APPLY_ON_CAMERA.PI_CAMERA);
            if (applyOnCamera == APPLY_ON_CAMERA.PO_CAMERA || applyOnCamera == APPLY_ON_CAMERA.BOTH)
                pivots[1] = NextPivot(source, type, APPLY_ON_CAMERA.PO_CAMERA);
        }

        /// <summary>
        /// The camera's next pivot of the type (the first one on the first call), or null when
        /// there is none. Destroyed pivots are skipped.
        /// </summary>
        public Pivot NextPivot(PIVOT_SOURCE source, PIVOT_TYPE type, APPLY_ON_CAMERA camera)
        {
            _pivots[source].RemoveAll(p => p == null);
            List<Pivot> candidates = _pivots[source].FindAll(p => p.IsPivotTypeActive(type));
            if (candidates.Count == 0)
                return null;

            string key = string.Format("{0}_{1}_{2}", camera, source, type);
            int index;
            index = _currentIndexes.TryGetValue(key, out index) ? (index + 1) % candidates.Count : 0;
            _currentIndexes[key] = index;
            return candidates[index];
        }
    }
}
