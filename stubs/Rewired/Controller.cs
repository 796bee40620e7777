// Stand-in for Rewired's controllers: Controller (id, type, tagged elements), CustomController (a controller
// whose button and axis values the code sets, read back by the players it is mapped to) and Joystick (the
// type only: no device is read here). Elements are made by ReInput.controllers.CreateCustomController.
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    public enum ControllerType
    {
        Keyboard,
        Mouse,
        Joystick,
        Custom
    }

    public abstract class Controller
    {
        /// <summary>A button or axis of the controller; a button's value is 1 while pressed.</summary>
        internal sealed class Element
        {
            internal int Id;
            internal string Name;
            internal bool IsAxis;
            internal float Value;
        }

        internal readonly ControllerType m_Type;
        internal readonly string m_Tag;
        internal readonly List<Element> m_Elements = new List<Element>();

        internal Controller(int id, ControllerType type, string tag)
        {
            this.id = id;
            m_Type = type;
            m_Tag = tag;
        }

        /// <summary>Id among the controllers of its type.</summary>
        public int id { get; }

        internal Element FindElement(string name, bool? isAxis = null) =>
            m_Elements.FirstOrDefault(e => e.Name == name && (isAxis == null || e.IsAxis == isAxis));
    }

    public sealed class CustomController : Controller
    {
        private readonly HashSet<string> m_Reported = new HashSet<string>();

        internal CustomController(int id, string tag, IEnumerable<string> axisNames, IEnumerable<string> buttonNames)
            : base(id, ControllerType.Custom, tag)
        {
            foreach (string n in axisNames) m_Elements.Add(new Element { Id = m_Elements.Count, Name = n, IsAxis = true });
            foreach (string n in buttonNames) m_Elements.Add(new Element { Id = m_Elements.Count, Name = n, IsAxis = false });
        }

        public void SetButtonValue(string name, bool value) => Set(FindElement(name, false), name, value ? 1f : 0f);

        public void SetAxisValue(string name, float value) => Set(FindElement(name, true), name, value);

        public void SetButtonValueById(int elementIdentifierId, bool value) =>
            Set(m_Elements.FirstOrDefault(e => e.Id == elementIdentifierId && !e.IsAxis), "#" + elementIdentifierId, value ? 1f : 0f);

        /// <summary>An element the controller lacks is reported once and ignored.</summary>
        private void Set(Element e, string name, float value)
        {
            if (e != null) e.Value = value;
            else if (m_Reported.Add(name)) UnityEngine.Debug.LogError("Rewired: custom controller \"" + m_Tag + "\" has no element " + name + ".");
        }
    }

    public sealed class Joystick : Controller
    {
        internal Joystick(int id) : base(id, ControllerType.Joystick, null) { }
    }
}
