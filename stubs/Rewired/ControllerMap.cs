// Stand-in for Rewired's ControllerMap and ActionElementMap: a player's map of one controller in a map
// category and layout, enabled or not, binding controller elements to actions. Made by
// player.controllers.maps.AddMap and map.AddElementMap (stand-in only; see ReInput.cs).
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    public sealed class ControllerMap
    {
        internal readonly Controller m_Controller;
        internal readonly List<ActionElementMap> m_ElementMaps = new List<ActionElementMap>();

        internal ControllerMap(int sourceMapId, Controller controller, int categoryId, int layoutId)
        {
            this.sourceMapId = sourceMapId;
            m_Controller = controller;
            this.categoryId = categoryId;
            this.layoutId = layoutId;
        }

        public bool enabled { get; set; }

        /// <summary>Id of the map in the mapping data.</summary>
        public int sourceMapId { get; }

        public int categoryId { get; }
        public int layoutId { get; }
        public int controllerId => m_Controller.id;
        public ControllerType controllerType => m_Controller.m_Type;

        public IEnumerable<ActionElementMap> ButtonMaps => m_ElementMaps.Where(m => !m.m_Element.IsAxis).ToArray();

        internal string CategoryName => ReInput.mapping.GetMapCategory(categoryId)?.name;
        internal string LayoutName => ReInput.mapping.GetLayout(controllerType, layoutId)?.name;

        /// <summary>Stand-in only: binds the controller's element of that name (an axis, else a button) to the action.</summary>
        public ActionElementMap AddElementMap(string elementName, int actionId)
        {
            Controller.Element element = m_Controller.FindElement(elementName, true) ?? m_Controller.FindElement(elementName, false);
            if (element == null) throw new KeyNotFoundException("The controller has no element named \"" + elementName + "\".");
            var aem = new ActionElementMap(actionId, element);
            m_ElementMaps.Add(aem);
            return aem;
        }
    }

    public sealed class ActionElementMap
    {
        internal readonly Controller.Element m_Element;

        internal ActionElementMap(int actionId, Controller.Element element)
        {
            this.actionId = actionId;
            m_Element = element;
        }

        public int actionId { get; }
        public int elementIdentifierId => m_Element.Id;
    }
}
