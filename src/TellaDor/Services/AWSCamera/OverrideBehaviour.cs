/*
 * Holds a per-pivot list of camera behaviour overrides, filled outside the inspector, and looks up
 * the entry whose PivotType matches a requested type, returning null when none does. It requires a
 * Pivot on the same GameObject and caches it in Awake.
 */
namespace TellaDor.Services.AWSCamera
{
    using System.Collections.Generic;
    using TellaDor.SimulatorModes;
    using TellaDor.Log;
    using UnityEngine;
    using Zenject;

    [RequireComponent(typeof(Pivot))]
    public class OverrideBehaviour : MonoBehaviour
    {

        protected IExtendedLogger logger = LogManager.Instance.GetLogger();
        private const string logTag = nameof(OverrideBehaviour);

        private Pivot localPivot;
        [HideInInspector]
        public List<OverrideBehaviourType> Pivots = new List<OverrideBehaviourType>();

        private void Awake()
        {
            localPivot = GetComponent<Pivot>();
        }

        [Inject]
        private void Resolve(ISimulatorModes simMode)
        {
            if (!simMode.IsReplayMode() && !simMode.IsInstructorMode()) return;
        }

        public OverrideBehaviourType GetOverrideBehaviourType(PIVOT_TYPE ptype)
        {
            // Entries are searched in list order, so with duplicate pivot types the earliest wins.
            for (int i = 0; i < Pivots.Count; i++)
            {
                if (Pivots[i].PivotType == ptype)
                {
                    return Pivots[i];
                }
            }
            return null;
        }
    }
}
