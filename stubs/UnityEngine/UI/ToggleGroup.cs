// Stand-in for Unity's UnityEngine.UI.ToggleGroup: of the active toggles that name it as their group,
// one at a time is on; a toggle turned on turns the others off, and the last one on stays on unless
// the group allows none (m_AllowSwitchOff).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] internal bool m_AllowSwitchOff;

        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        internal void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle);
        }

        internal void UnregisterToggle(Toggle toggle) => m_Toggles.Remove(toggle);

        internal bool AnyTogglesOn() => m_Toggles.Exists(t => t.isOn);

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in m_Toggles.ToArray())
                if (other != toggle) other.isOn = false;
        }
    }
}
