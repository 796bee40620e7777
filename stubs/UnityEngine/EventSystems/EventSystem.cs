// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: the current selection (select events sent
// on change), the input modules on its object (each Update it activates the first one that should be
// active, or else the first supported one, and lets the active module Process) and the raycasts of the
// enabled raycasters. The first enabled EventSystem is current.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    [DisallowMultipleComponent]
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        [SerializeField] private GameObject m_FirstSelected;
        [SerializeField] private bool m_sendNavigationEvents = true;

        [NonSerialized] private readonly List<BaseInputModule> m_SystemInputModules = new List<BaseInputModule>();
        [NonSerialized] private BaseInputModule m_CurrentInputModule;
        [NonSerialized] private GameObject m_CurrentSelected;
        [NonSerialized] private bool m_SelectionGuard;
        [NonSerialized] private BaseEventData m_DummyData;

        public static EventSystem current => s_EventSystems.Count > 0 ? s_EventSystems[0] : null;

        public bool sendNavigationEvents
        {
            get => m_sendNavigationEvents;
            set => m_sendNavigationEvents = value;
        }

        public GameObject firstSelectedGameObject
        {
            get => m_FirstSelected;
            set => m_FirstSelected = value;
        }

        public GameObject currentSelectedGameObject => m_CurrentSelected;

        public bool alreadySelecting => m_SelectionGuard;

        /// <summary>Re-reads the enabled input modules on this object.</summary>
        public void UpdateModules()
        {
            GetComponents(m_SystemInputModules);
            m_SystemInputModules.RemoveAll(m => !m.IsActive());
        }

        /// <summary>Selects the object (null: nothing); the newly selected object's handlers get OnSelect.</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected) return;
                // The old selection gets no deselect event here; Unity sends OnDeselect to the
                // previous object before it changes the selection and sends OnSelect.
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally
            {
                m_SelectionGuard = false;
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (m_DummyData == null) m_DummyData = new BaseEventData(this);
            m_DummyData.Reset();
            SetSelectedGameObject(selected, m_DummyData);
        }

        /// <summary>Hits of every enabled raycaster at the pointer's position, topmost first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (BaseRaycaster raycaster in BaseRaycaster.s_Raycasters.ToArray())
                if (raycaster != null && raycaster.IsActive()) raycaster.Raycast(eventData, raycastResults);
            // Sorts by depth (higher first) and then index only; Unity's comparer also orders by
            // the raycasters' camera depth and priorities, sorting layer, sorting order and
            // distance.
            raycastResults.Sort((a, b) => a.depth != b.depth ? b.depth.CompareTo(a.depth) : a.index.CompareTo(b.index));
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            if (m_CurrentInputModule != null)
            {
                m_CurrentInputModule.DeactivateModule();
                m_CurrentInputModule = null;
            }
            s_EventSystems.Remove(this);
            base.OnDisable();
        }

        protected virtual void Update()
        {
            if (current != this) return;
            foreach (BaseInputModule module in m_SystemInputModules.ToArray())
                if (module != null) module.UpdateModule();

            bool changedModule = false;
            foreach (BaseInputModule module in m_SystemInputModules.ToArray())
            {
                if (!module.IsModuleSupported() || !module.ShouldActivateModule()) continue;
                if (m_CurrentInputModule != module)
                {
                    ChangeEventModule(module);
                    changedModule = true;
                }
                break;
            }

            if (m_CurrentInputModule == null)
            {
                foreach (BaseInputModule module in m_SystemInputModules.ToArray())
                {
                    if (!module.IsModuleSupported()) continue;
                    ChangeEventModule(module);
                    changedModule = true;
                    break;
                }
            }

            if (!changedModule && m_CurrentInputModule != null) m_CurrentInputModule.Process();
        }

        private void ChangeEventModule(BaseInputModule module)
        {
            if (m_CurrentInputModule != null) m_CurrentInputModule.DeactivateModule();
            module.ActivateModule();
            m_CurrentInputModule = module;
        }
    }
}
