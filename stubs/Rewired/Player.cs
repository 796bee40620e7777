// Stand-in for Rewired's Player: reads actions from its assigned controllers through its enabled maps. The
// values are taken once per frame by ReInput's update (see ReInput.cs): GetButton/GetAxis give this frame's
// values, GetButtonDown/Up compare them with the previous frame's, and the input event delegates fire in that
// update. player.controllers assigns controllers; player.controllers.maps holds and switches the maps.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public sealed class Player
    {
        private sealed class ActionState
        {
            internal bool Button, PrevButton;
            internal float Axis, PrevAxis;
            internal float PressedSince;
        }

        private sealed class EventDelegate
        {
            internal Action<InputActionEventData> Callback;
            internal UpdateLoopType UpdateLoop;
            internal InputActionEventType EventType;
            internal int ActionId;
        }

        private readonly Dictionary<int, ActionState> m_States = new Dictionary<int, ActionState>();
        private readonly List<EventDelegate> m_Delegates = new List<EventDelegate>();

        internal Player(int id, string name)
        {
            this.id = id;
            this.name = name;
            controllers = new ControllerHelper(this);
        }

        public int id { get; }
        public string name { get; }
        public ControllerHelper controllers { get; }

        #region Reading
        public bool GetButton(int actionId) => State(actionId)?.Button ?? false;
        public bool GetButtonDown(int actionId) => State(actionId) is ActionState s && s.Button && !s.PrevButton;
        public bool GetButtonUp(int actionId) => State(actionId) is ActionState s && !s.Button && s.PrevButton;
        public float GetAxis(int actionId) => State(actionId)?.Axis ?? 0f;

        /// <summary>Seconds (unscaled) the button has been held, 0 when it is up.</summary>
        public float GetButtonTimePressed(int actionId) =>
            State(actionId) is ActionState s && s.Button ? Time.unscaledTime - s.PressedSince : 0f;

        public bool GetAnyButton() => m_States.Values.Any(s => s.Button);

        private ActionState State(int actionId) => m_States.TryGetValue(actionId, out ActionState s) ? s : null;
        #endregion

        #region Input events
        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, int actionId)
        {
            if (callback == null) return;
            m_Delegates.Add(new EventDelegate { Callback = callback, UpdateLoop = updateLoop, EventType = eventType, ActionId = actionId });
        }

        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, string actionName)
        {
            InputAction action = ReInput.mapping.GetAction(actionName);
            if (action == null)
            {
                UnityEngine.Debug.LogError("Rewired: no action named \"" + actionName + "\" exists.");
                return;
            }
            AddInputEventDelegate(callback, updateLoop, eventType, action.id);
        }

        public void RemoveInputEventDelegate(Action<InputActionEventData> callback, InputActionEventType eventType, int actionId) =>
            m_Delegates.RemoveAll(d => d.EventType == eventType && d.ActionId == actionId && d.Callback.Equals(callback));

        public void RemoveInputEventDelegate(Action<InputActionEventData> callback) =>
            m_Delegates.RemoveAll(d => d.Callback.Equals(callback));
        #endregion

        #region Update (ReInput)
        /// <summary>Takes this frame's values of every known or mapped action from the enabled maps of the assigned controllers.</summary>
        internal void UpdateInput()
        {
            var pressed = new Dictionary<int, bool>();
            var axes = new Dictionary<int, float>();
            foreach (ControllerMap map in controllers.maps.m_Maps)
            {
                if (!map.enabled || !controllers.m_Controllers.Contains(map.m_Controller)) continue;
                foreach (ActionElementMap aem in map.m_ElementMaps)
                {
                    float v = aem.m_Element.Value;
                    pressed.TryGetValue(aem.actionId, out bool p);
                    pressed[aem.actionId] = p || v != 0f;
                    if (!axes.TryGetValue(aem.actionId, out float a) || Math.Abs(v) > Math.Abs(a)) axes[aem.actionId] = v;
                }
            }
            IEnumerable<int> ids = ReInput.mapping.Actions.Select(a => a.id).Concat(pressed.Keys).Concat(m_States.Keys).Distinct().ToArray();
            foreach (int actionId in ids)
            {
                if (!m_States.TryGetValue(actionId, out ActionState s)) m_States[actionId] = s = new ActionState();
                s.PrevButton = s.Button;
                s.PrevAxis = s.Axis;
                pressed.TryGetValue(actionId, out s.Button);
                axes.TryGetValue(actionId, out float axis);
                s.Axis = Math.Max(-1f, Math.Min(1f, axis));
                if (s.Button && !s.PrevButton) s.PressedSince = Time.unscaledTime;
            }
        }

        internal void FireEvents()
        {
            // Every matching delegate fires each time this runs, whatever UpdateLoop it was added
            // with; that value is only passed on in the event data. Rewired calls each delegate
            // only in the update loop it was registered for.
            foreach (EventDelegate d in m_Delegates.ToArray())
            {
                if (!m_Delegates.Contains(d)) continue;
                ActionState s = State(d.ActionId);
                if (s == null) continue;
                bool fire;
                switch (d.EventType)
                {
                    case InputActionEventType.ButtonJustPressed: fire = s.Button && !s.PrevButton; break;
                    case InputActionEventType.ButtonJustReleased: fire = !s.Button && s.PrevButton; break;
                    case InputActionEventType.AxisActiveOrJustInactive: fire = s.Axis != 0f || s.PrevAxis != 0f; break;
                    // Delegates added for any other event type never fire in this stub. Rewired
                    // also serves types such as ButtonPressed, which it fires on every frame the
                    // button is held.
                    default: fire = false; break;
                }
                if (!fire) continue;
                try
                {
                    d.Callback(new InputActionEventData(this, d.ActionId, d.EventType, d.UpdateLoop));
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
            }
        }
        #endregion

        public sealed class ControllerHelper
        {
            private readonly Player m_Player;
            internal readonly List<Controller> m_Controllers = new List<Controller>();

            internal ControllerHelper(Player player)
            {
                m_Player = player;
                maps = new MapHelper(player);
            }

            public MapHelper maps { get; }

            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                if (controller == null) return;
                if (removeFromOtherPlayers)
                    foreach (Player other in ReInput.players.m_Players)
                        if (other != m_Player) other.controllers.m_Controllers.Remove(controller);
                if (!m_Controllers.Contains(controller)) m_Controllers.Add(controller);
            }

            /// <summary>The first assigned controller of that kind with that tag, or null.</summary>
            public T GetControllerWithTag<T>(string tag) where T : Controller =>
                m_Controllers.OfType<T>().FirstOrDefault(c => c.m_Tag == tag);

            public sealed class MapHelper
            {
                private readonly Player m_Player;
                internal readonly List<ControllerMap> m_Maps = new List<ControllerMap>();

                internal MapHelper(Player player)
                {
                    m_Player = player;
                }

                public IEnumerable<ControllerMap> GetAllMaps() => m_Maps.ToArray();

                public IEnumerable<ControllerMap> GetAllMaps(ControllerType controllerType) =>
                    m_Maps.Where(m => m.controllerType == controllerType).ToArray();

                public IEnumerable<ControllerMap> GetAllMapsInCategory(string categoryName) =>
                    m_Maps.Where(m => m.CategoryName == categoryName).ToArray();

                public void SetAllMapsEnabled(bool state)
                {
                    foreach (ControllerMap m in m_Maps) m.enabled = state;
                }

                public void SetAllMapsEnabled(bool state, ControllerType controllerType)
                {
                    foreach (ControllerMap m in m_Maps)
                        if (m.controllerType == controllerType) m.enabled = state;
                }

                /// <summary>Enables or disables the maps of that category and layout, on every kind of controller.</summary>
                public void SetMapsEnabled(bool state, string categoryName, string layoutName)
                {
                    foreach (ControllerMap m in m_Maps)
                        if (m.CategoryName == categoryName && m.LayoutName == layoutName) m.enabled = state;
                }

                /// <summary>Stand-in only: gives the player a map of that controller (assigning the controller to the
                /// player); category and layout are created by name on first use.</summary>
                public ControllerMap AddMap(Controller controller, string categoryName, string layoutName, bool enabled = true)
                {
                    if (controller == null) throw new ArgumentNullException(nameof(controller));
                    m_Player.controllers.AddController(controller, false);
                    var map = new ControllerMap(ReInput.mapping.NextSourceMapId(), controller,
                        ReInput.mapping.GetOrAddMapCategory(categoryName).id,
                        ReInput.mapping.GetOrAddLayout(controller.m_Type, layoutName).id)
                    {
                        enabled = enabled
                    };
                    m_Maps.Add(map);
                    return map;
                }
            }
        }
    }
}
