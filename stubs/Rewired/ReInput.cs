// Stand-in for Rewired's ReInput: the input manager's static entry point (players, mapping data,
// controllers) and its once-per-frame update.
//
// What the Rewired editor's data holds in the engine is here a small in-memory model that the start (or a
// test) fills through stand-in-only members, in this order:
//   ReInput.mapping.AddActions(typeof(RewiredActions), axisIds...)  - the action table, read by reflection
//       from a constants class whose const int fields carry [ActionIdFieldInfo]: id = the value, category =
//       categoryName, descriptive name = friendlyName, name = the field name without its category prefix
//       (the category with '_' for spaces, or else everything up to the first '_'), e.g.
//       Debug_InputDebug -> "InputDebug", Special_Systems_ABS -> "ABS". Actions are Buttons except the
//       ids given as axes. ReInput.mapping.AddAction(id, name, type, category) adds one action.
//   ReInput.players.AddPlayer(name)                                  - players, ids in order of addition
//   ReInput.controllers.CreateCustomController(tag, axes, buttons)  - custom controllers with named elements
//   player.controllers.maps.AddMap(controller, category, layout)    - a map of that controller for the player
//       (assigns the controller to the player), map categories and layouts created by name on first use;
//       "Default" category and layouts exist from the start with id 0
//   map.AddElementMap(elementName, actionId)                        - element -> action
// The first of these calls creates the manager (a hidden, persistent object whose Update runs before all
// other scripts), from then on isReady is true. Each frame it raises InputSourceUpdateEvent (custom
// controllers set their values), then every player reads its assigned controllers through its enabled maps
// (button held = any mapped element pressed or axis non-zero; axis = the mapped value of greatest magnitude,
// a pressed button giving 1, clamped to -1..1), keeps the previous frame's values for Down/Up, and fires its
// input event delegates. UnityPlayer.Reset clears everything.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Rewired.Dev;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        private static InputManagerUpdater s_Manager;
        private static readonly PlayerHelper s_Players = new PlayerHelper();
        private static readonly MappingHelper s_Mapping = new MappingHelper();
        private static readonly ControllerHelper s_Controllers = new ControllerHelper();

        static ReInput()
        {
            UnityPlayer.Resetting += Clear;
        }

        public static bool isReady => s_Manager != null;

        public static PlayerHelper players => s_Players;
        public static MappingHelper mapping => s_Mapping;
        public static ControllerHelper controllers => s_Controllers;

        /// <summary>Raised once per frame at the start of the input update, for custom controllers to set their values.</summary>
        public static event Action InputSourceUpdateEvent;

        private static void Clear()
        {
            s_Manager = null;
            InputSourceUpdateEvent = null;
            s_Players.m_Players.Clear();
            s_Mapping.Clear();
            s_Controllers.Clear();
        }

        /// <summary>Creates the manager object on the first set-up call.</summary>
        internal static void EnsureManager()
        {
            if (s_Manager != null) return;
            var go = new GameObject("Rewired Input Manager");
            go.hideFlags = HideFlags.HideAndDontSave;
            UnityEngine.Object.DontDestroyOnLoad(go);
            s_Manager = go.AddComponent<InputManagerUpdater>();
        }

        /// <summary>The frame's input update, run by the manager before every other script's Update.</summary>
        internal static void UpdateInput()
        {
            if (InputSourceUpdateEvent != null)
            {
                foreach (Action handler in InputSourceUpdateEvent.GetInvocationList())
                {
                    try
                    {
                        handler();
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogException(e);
                    }
                }
            }
            foreach (Player p in s_Players.m_Players.ToArray()) p.UpdateInput();
            foreach (Player p in s_Players.m_Players.ToArray()) p.FireEvents();
        }

        public sealed class PlayerHelper
        {
            internal readonly List<Player> m_Players = new List<Player>();

            internal PlayerHelper() { }

            public IList<Player> AllPlayers => m_Players.AsReadOnly();
            public int allPlayerCount => m_Players.Count;

            /// <summary>The player of that name, or null.</summary>
            public Player GetPlayer(string name) => m_Players.FirstOrDefault(p => p.name == name);

            /// <summary>Stand-in only: adds a player (id = number of players before it).</summary>
            public Player AddPlayer(string name)
            {
                EnsureManager();
                var p = new Player(m_Players.Count, name);
                m_Players.Add(p);
                return p;
            }
        }

        public sealed class MappingHelper
        {
            private readonly List<InputAction> m_Actions = new List<InputAction>();
            private readonly List<string> m_ActionCategories = new List<string>();
            private readonly List<InputMapCategory> m_MapCategories = new List<InputMapCategory>();
            private readonly Dictionary<ControllerType, List<InputLayout>> m_Layouts = new Dictionary<ControllerType, List<InputLayout>>();
            private int m_NextSourceMapId;

            internal MappingHelper()
            {
                Clear();
            }

            internal void Clear()
            {
                m_Actions.Clear();
                m_ActionCategories.Clear();
                m_MapCategories.Clear();
                m_MapCategories.Add(new InputMapCategory(0, "Default"));
                m_Layouts.Clear();
                m_NextSourceMapId = 0;
            }

            public IEnumerable<InputAction> Actions => m_Actions.AsReadOnly();
            public IEnumerable<InputMapCategory> MapCategories => m_MapCategories.AsReadOnly();
            public IEnumerable<InputLayout> KeyboardLayouts => Layouts(ControllerType.Keyboard).AsReadOnly();
            public IEnumerable<InputLayout> CustomControllerLayouts => Layouts(ControllerType.Custom).AsReadOnly();

            /// <summary>Id of the keyboard layout of that name, -1 if none.</summary>
            public int GetKeyboardLayoutId(string name) => LayoutId(ControllerType.Keyboard, name);

            /// <summary>Id of the custom controller layout of that name, -1 if none.</summary>
            public int GetCustomControllerLayoutId(string name) => LayoutId(ControllerType.Custom, name);

            /// <summary>Stand-in only: adds an action to the table.</summary>
            public InputAction AddAction(int id, string name, InputActionType type, string categoryName, string descriptiveName = null)
            {
                if (GetAction(id) != null) throw new ArgumentException("An action with id " + id + " exists already.", nameof(id));
                EnsureManager();
                int categoryId = m_ActionCategories.IndexOf(categoryName);
                if (categoryId < 0)
                {
                    categoryId = m_ActionCategories.Count;
                    m_ActionCategories.Add(categoryName);
                }
                var action = new InputAction(id, name, descriptiveName ?? name, type, categoryId);
                m_Actions.Add(action);
                return action;
            }

            /// <summary>Stand-in only: adds the actions declared as [ActionIdFieldInfo] constants of a class (see the top
            /// of this file); the ids in axisIds are Axis actions, the others Buttons.</summary>
            public void AddActions(Type constantsClass, params int[] axisIds)
            {
                foreach (FieldInfo f in constantsClass.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    var info = (ActionIdFieldInfoAttribute)Attribute.GetCustomAttribute(f, typeof(ActionIdFieldInfoAttribute));
                    if (info == null || !f.IsLiteral || f.FieldType != typeof(int)) continue;
                    int id = (int)f.GetRawConstantValue();
                    AddAction(id, ActionName(f.Name, info.categoryName), axisIds.Contains(id) ? InputActionType.Axis : InputActionType.Button,
                        info.categoryName, info.friendlyName);
                }
            }

            private static string ActionName(string fieldName, string categoryName)
            {
                string prefix = (categoryName ?? "").Replace(' ', '_') + "_";
                if (prefix.Length > 1 && fieldName.StartsWith(prefix, StringComparison.Ordinal) && fieldName.Length > prefix.Length)
                    return fieldName.Substring(prefix.Length);
                int cut = fieldName.IndexOf('_');
                return cut >= 0 && cut < fieldName.Length - 1 ? fieldName.Substring(cut + 1) : fieldName;
            }

            internal InputAction GetAction(int id) => m_Actions.FirstOrDefault(a => a.id == id);
            internal InputAction GetAction(string name) => m_Actions.FirstOrDefault(a => a.name == name);

            internal List<InputLayout> Layouts(ControllerType type)
            {
                if (!m_Layouts.TryGetValue(type, out List<InputLayout> list))
                {
                    list = new List<InputLayout> { new InputLayout(0, "Default") };
                    m_Layouts[type] = list;
                }
                return list;
            }

            private int LayoutId(ControllerType type, string name) => Layouts(type).FirstOrDefault(l => l.name == name)?.id ?? -1;

            internal InputLayout GetOrAddLayout(ControllerType type, string name)
            {
                List<InputLayout> list = Layouts(type);
                InputLayout layout = list.FirstOrDefault(l => l.name == name);
                if (layout == null)
                {
                    layout = new InputLayout(list.Count, name);
                    list.Add(layout);
                }
                return layout;
            }

            internal InputLayout GetLayout(ControllerType type, int id) => Layouts(type).FirstOrDefault(l => l.id == id);

            internal InputMapCategory GetOrAddMapCategory(string name)
            {
                InputMapCategory category = m_MapCategories.FirstOrDefault(c => c.name == name);
                if (category == null)
                {
                    category = new InputMapCategory(m_MapCategories.Count, name);
                    m_MapCategories.Add(category);
                }
                return category;
            }

            internal InputMapCategory GetMapCategory(int id) => m_MapCategories.FirstOrDefault(c => c.id == id);

            internal int NextSourceMapId() => m_NextSourceMapId++;
        }

        public sealed class ControllerHelper
        {
            private readonly List<Joystick> m_Joysticks = new List<Joystick>();
            private readonly List<CustomController> m_Custom = new List<CustomController>();

            internal ControllerHelper() { }

            internal void Clear()
            {
                m_Joysticks.Clear();
                m_Custom.Clear();
            }

            /// <summary>The attached joysticks: none, no device is read here.</summary>
            public IList<Joystick> Joysticks => m_Joysticks.AsReadOnly();

            public bool IsJoystickAssigned(Joystick joystick) => s_Players.m_Players.Any(p => p.controllers.m_Controllers.Contains(joystick));

            /// <summary>Stand-in only: creates a custom controller with named axes and buttons (element identifier ids:
            /// the axes from 0 in order, then the buttons).</summary>
            public CustomController CreateCustomController(string tag, IEnumerable<string> axisNames, IEnumerable<string> buttonNames)
            {
                EnsureManager();
                var c = new CustomController(m_Custom.Count, tag, axisNames ?? new string[0], buttonNames ?? new string[0]);
                m_Custom.Add(c);
                return c;
            }
        }
    }

    /// <summary>The manager's object: runs ReInput's update once per frame, before the other scripts.</summary>
    [DefaultExecutionOrder(-32000)]
    internal sealed class InputManagerUpdater : MonoBehaviour
    {
        private void Update() => ReInput.UpdateInput();
    }
}
