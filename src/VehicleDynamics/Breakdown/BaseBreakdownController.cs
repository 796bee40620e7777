/*
 * Holds one Breakdown per value of the Id enum, created on first use, and changes their
 * IsBrokenDown flags only through SetBrokenDown, which alone raises the change events. Break,
 * Repair, Toogle and the All variants all route through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    /// <summary>
    /// Keeps one breakdown per id and raises the events as they break and are repaired. Breaking
    /// a broken breakdown, or repairing a sound one, changes nothing and raises nothing.
    /// </summary>
    public class BaseBreakdownController : MonoBehaviour, IBreakdownController
    {
        private List<Breakdown> breakdowns;

        public event Action<Breakdown> OnBrokendown;
        public event Action<Breakdown> OnRepaired;
        public event Action<Breakdown> OnToggled;
        public event Action OnRepairedAll;

        private List<Breakdown> Breakdowns
        {
            get
            {
                if (breakdowns == null)
                {
                    // Built in the enum's value order. SuspensionFailure gets its own subclass,
                    // and every other id gets a plain Breakdown.
                    breakdowns = Enum.GetValues(typeof(Id)).Cast<Id>().Select(Create).ToList();
                }
                return breakdowns;
            }
        }

        private static Breakdown Create(Id id)
        {
            return id == Id.SuspensionFailure ? new SuspensionFailure() : new Breakdown(id);
        }

        private Breakdown Get(Id id)
        {
            // Every enum value has an entry, so First throws only for an Id outside the enum's
            // values.
            return Breakdowns.First(breakdown => breakdown.Id == id);
        }

        public void BreakAll()
        {
            foreach (var breakdown in Breakdowns)
            {
                SetBrokenDown(breakdown, true);
            }
        }

        public void Break(Id id)
        {
            SetBrokenDown(Get(id), true);
        }

        public void RepairAll()
        {
            foreach (var breakdown in Breakdowns)
            {
                SetBrokenDown(breakdown, false);
            }
            // Raised after the per-breakdown events, even when nothing was broken.
            if (OnRepairedAll != null) OnRepairedAll();
        }

        public void Repair(Id id)
        {
            SetBrokenDown(Get(id), false);
        }

        public void Toogle(Id id)
        {
            var breakdown = Get(id);
            SetBrokenDown(breakdown, !breakdown.IsBrokenDown);
        }

        public List<Breakdown> GetBrokendowns()
        {
            // A new list, but it holds the controller's own Breakdown objects, sound and broken
            // alike.
            return new List<Breakdown>(Breakdowns);
        }

        private void SetBrokenDown(Breakdown breakdown, bool isBrokenDown)
        {
            if (breakdown.IsBrokenDown == isBrokenDown)
            {
                return;
            }
            // The flag changes before the events, so handlers see the new state; the specific
            // event is raised before OnToggled.
            breakdown.IsBrokenDown = isBrokenDown;
            var changed = isBrokenDown ? OnBrokendown : OnRepaired;
            if (changed != null) changed(breakdown);
            if (OnToggled != null) OnToggled(breakdown);
        }
    }
}
